using System.Reflection;
using Xunit;

namespace Program.Tests
{
    public class GameTests
    {
        // id name gender age zone income physique height head body1 body2 body3 talk money raise popularity claim satisfaction group votes event interests script flag
        private static data.Character Chara(string group, int flag)
        {
            return new data.Character(0, "3\tGuest\t1\t0\t0\t2\t0\t0\t4\t1\t2\t3\t-1\t5000\t1000,1100\t10\t2\t100\t" + group + "\t50\t-1\t1,1\t\t" + flag);
        }

        [Fact]
        public void GuestTypeFlagsTellNormalSpecialAndGroupGuests()
        {
            data.Character normal = Chara("", data.Character.FLAG_CUSTOMER);
            data.Character special = Chara("", data.Character.FLAG_CUSTOMER | data.Character.FLAG_SPECIAL);
            data.Character group = Chara("3,4", data.Character.FLAG_CUSTOMER);
            Assert.True(normal.Check(data.Character.FLAG_CUSTOMER));
            Assert.False(normal.Check(data.Character.FLAG_SPECIAL));
            Assert.True(normal.CheckNormalCustomer());
            Assert.False(special.CheckNormalCustomer());
            Assert.False(normal.CheckGroupCustomer());
            Assert.True(group.CheckGroupCustomer());
            Assert.Equal(3, normal.id_);
        }

        [Fact]
        public void NewGameStartsGuestTypeUnfoundAndFindingMarksItNew()
        {
            data.Character c = Chara("", data.Character.FLAG_CUSTOMER);
            Assert.Equal(data.Character.STATE_UNFINDED, c.state_);
            Assert.Equal(5000, c.money_);
            Assert.Equal(10, c.popularity_);
            c.ChangeState(data.Character.STATE_FINDED);
            Assert.True(c.new_);
        }

        private static main.AppData a;

        // A game with one guest room (earns 3000, satisfies 20) and one guest with 5000; AppData.GetInstance needs the running player.
        private static game.Building Inn()
        {
            if (a == null)
            {
                a = new main.AppData();
            }
            InProcessGame.Use(a);
            a.save_ = new bririlin.unity.util.Property(main.AppData.defSaveP_, main.AppData.defSaveI_, main.AppData.defSaveL_, main.AppData.defSaveS_, main.AppData.defSaveB_);
            a.sysSave_ = new bririlin.unity.util.Property(main.AppData.defSysSaveP_, main.AppData.defSysSaveI_, main.AppData.defSysSaveL_, main.AppData.defSysSaveS_, main.AppData.defSysSaveB_);
            a.humans_ = new java.util.Vector();
            a.customerZone_ = new data.CustomerZone[] { new data.CustomerZone(0, "young\tyoung\t1") };
            a.combinationData_ = new data.CombinationData[0];
            a.guideBookData_ = new data.GuideBookData[0];
            a.itemData_ = new data.ItemData[0];
            a.characters_ = new data.Character[] { Chara("", data.Character.FLAG_CUSTOMER) };
            string[] f = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Repeat("0", 42));
            f[1] = "Room"; f[9] = "#<0>"; f[22] = "1"; f[34] = "1,1,1,1"; f[35] = "100,100"; f[31] = "3000"; f[32] = "20"; f[38] = "-1"; f[39] = "-1";
            foreach (int i in new int[] { 6, 11, 12, 17, 23, 36, 37, 40 }) f[i] = "";
            a.chipModels_ = new data.ChipModel[] { new data.ChipModel(0, string.Join("\t", f)) };
            a.chipModels_[0].NewGame();
            a.map_ = new game.Map();
            a.map_.update_ = false;
            a.map_.appearPoints_ = new int[][][] { new int[][] { new int[] { 0, 0 } } };
            a.map_.mapchips_ = new game.MapChip[0][];
            game.Building room = new game.Building(1, 1);
            room.SetModelId(0);
            return room;
        }

        [Fact]
        public void GuestChecksInToTheReservedRoomAndPaysForIt()
        {
            game.Building room = Inn();
            game.Human h = new game.Human(game.Human.TYPE_CUSTOMER, 0);
            h.reserve_ = room;
            long money = a.save_.lngs[main.AppData.SAVEL_MONEY];
            h.SetQueue(game.Human.QUEUETYPE_LOBBY_IN, 1, 1, 0);
            Assert.Same(room, h.home_);
            Assert.True(room.humans_.Contains(h));
            Assert.Equal(money + 3000, a.save_.lngs[main.AppData.SAVEL_MONEY]);
            Assert.Equal(2000, h.money_);
            Assert.Equal(1, a.characters_[0].lodgingCount_);
        }

        [Fact]
        public void GuestLeavesTheRoomAfterTheLastNight()
        {
            game.Building room = Inn();
            game.Human h = new game.Human(game.Human.TYPE_CUSTOMER, 0);
            h.reserve_ = room;
            h.lodgingDaysMax_ = 1;
            h.returnTime_ = 10 * 60 * 60;
            h.SetQueue(game.Human.QUEUETYPE_LOBBY_IN, 1, 1, 0);
            h.Update(-1);
            h.Control(h.returnTime_);
            Assert.Same(room, h.home_);
            h.lodgingDays_ = 1;
            h.Control(h.returnTime_);
            Assert.Null(h.home_);
            Assert.Equal(0, room.humans_.Size());
            Assert.True(bririlin.unity.util.BitUtil.Check(h.flag_, game.Human.FLAG_EXIT));
        }

        [Fact]
        public void PublisherNotifiesSubscribersOfItsEvent()
        {
            object[] got = null;
            ISubscriber s = EventManager.Subscribe(NetReceiverPublisher.NAME, NetReceiverPublisher.SERVER_ALLOW_PUT_TO_OSS);
            s.Handler = args => got = args;
            new NetReceiverPublisher().NotifySaveScordToOss(7, "bucket", "key");
            Assert.Equal(new object[] { 7, "bucket", "key" }, got);
            s.Unsubscribe();
            got = null;
            new NetReceiverPublisher().NotifySaveScordToOss(8, "b", "k");
            Assert.Null(got);
        }
    }
}
