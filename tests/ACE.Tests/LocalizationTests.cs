using System.Globalization;
using Adobe.Libraries.UI.Localization;
using Xunit;

namespace ACE.Tests
{
    public class LocalizationTests
    {
        [Fact]
        public void StringsResolveAndFormatUnderTheProgramsCulture()
        {
            Strings.Culture = CultureInfo.GetCultureInfo(CultureInfo.GetCultureInfo("de-DE").IetfLanguageTag);
            Assert.Equal("Settings", Strings.SettingsPageHeader);
            Assert.Equal("You earned 5 credits for reviewing Tetra.", string.Format(Strings.CreditsReviewString, "5", "Tetra"));
        }
    }
}
