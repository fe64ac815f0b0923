using EOSDigital.API;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The 004 camera value tables: first match in list order, the code -1 entry for an unknown value.
    /// </summary>
    public class EOSValuesTests
    {
        [Fact]
        public void LookupsFindFirstMatchOrUnknown()
        {
            Assert.Same(ExpCompValues.Invalid, ExpCompValues.GetValue("+7"));
            // this label stands twice in the table; the earlier code wins
            Assert.Equal(528, MovieParamValues.GetValue("1920x1080_2398_alli_editing").IntValue);

            Assert.Equal("–1/3", ExpCompValues.GetValue(253).StringValue);
            Assert.Same(ExpCompValues.Zero, ExpCompValues.GetValue(0.0));
        }
    }
}
