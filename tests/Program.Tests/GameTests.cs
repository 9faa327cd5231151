using Xunit;

namespace Program.Tests
{
    public class GameTests
    {
        // id name gender age zone income physique height head body1 body2 body3 talk money raise popularity claim satisfaction group votes event interests script flag
        private static data.Character Chara(string group, int flag)
        {
            return new data.Character(0, "3\tGuest\t1\t0\t1\t2\t0\t0\t4\t1\t2\t3\t-1\t5000\t1000,1100\t10\t2\t100\t" + group + "\t50\t-1\t1,1\t\t" + flag);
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
