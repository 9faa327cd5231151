using System.Linq;
using System.Reflection;
using bririlin.unity.util;
using main;
using Xunit;

namespace Program.Tests
{
    public class AppDataTests
    {
        static int[] Ids(string prefix)
        {
            return typeof(AppData).GetFields(BindingFlags.Public | BindingFlags.Static)
                .Where(f => f.IsLiteral && f.Name.StartsWith(prefix)).Select(f => (int)f.GetValue(null)).ToArray();
        }

        [Fact]
        public void DefaultSavesHoldEverySlotTheGameIndexes()
        {
            var save = new Property(AppData.defSaveP_, AppData.defSaveI_, AppData.defSaveL_, AppData.defSaveS_, AppData.defSaveB_);
            var sys = new Property(AppData.defSysSaveP_, AppData.defSysSaveI_, AppData.defSysSaveL_, AppData.defSysSaveS_, AppData.defSysSaveB_);
            Assert.Equal(Ids("SAVEI_").Max() + 1, save.ints.Length);
            Assert.Equal(Ids("SAVEL_").Max() + 1, save.lngs.Length);
            Assert.Equal(Ids("SAVES_").Max() + 1, save.strs.Length);
            Assert.Equal(Ids("SAVEB_").Max() + 1, save.bins.Length);
            Assert.NotNull(save.pros[AppData.SAVEP_EVENT_NUM]);
            Assert.Equal(Ids("SYSSAVEI_").Max() + 1, sys.ints.Length);
            Assert.Equal(Ids("SYSSAVEL_").Max() + 1, sys.lngs.Length);
            Assert.Equal(Ids("SYSSAVES_").Max() + 1, sys.strs.Length);
            Assert.Equal(Ids("SYSSAVEB_").Max() + 1, sys.bins.Length);
            Assert.All(save.bins.Concat(sys.bins), b => Assert.Empty(b));
            Assert.Equal(Ids("SAVEI_").Length, Ids("SAVEI_").Distinct().Count());
        }

        [Fact]
        public void NewSystemSaveHasEmptySlotsThatRunInStepWithTheirRecords()
        {
            var sys = new Property(AppData.defSysSaveP_, AppData.defSysSaveI_, AppData.defSysSaveL_, AppData.defSysSaveS_, AppData.defSysSaveB_);
            for (int slot = 0; slot < 2; slot++)
            {
                Assert.Equal(-1, sys.ints[AppData.SYSSAVEI_SAVE1_DATE + slot]);
                Assert.Equal(-1, sys.ints[AppData.SYSSAVEI_AUTO1_DATE + slot]);
            }
            Assert.Equal(AppData.RSSYS_SAVE1 + 1, AppData.RSSYS_SAVE2);
            Assert.Equal(AppData.RSSYS_AUTO1 + 1, AppData.RSSYS_AUTO2);
            Assert.Equal(AppData.SYSSAVES_SAVE1_NAME + 1, AppData.SYSSAVES_SAVE2_NAME);
            Assert.Equal(AppData.SYSSAVES_AUTO1_MONEY + 1, AppData.SYSSAVES_AUTO2_MONEY);
            Assert.Equal(AppData.SYSSAVES_HIGHSCORE_NAME + 1, AppData.SYSSAVES_MONEY_HIGHSCORE_NAME);
            Assert.DoesNotContain(AppData.RSSYS_SYSSAVE, new[] { AppData.RSSYS_SAVE1, AppData.RSSYS_SAVE2, AppData.RSSYS_AUTO1, AppData.RSSYS_AUTO2 });
        }
    }
}
