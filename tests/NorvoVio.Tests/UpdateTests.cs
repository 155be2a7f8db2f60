using NorvoVio.Master;
using Xunit;

namespace NorvoVio.Tests
{
    public class UpdateTests
    {
        [Fact]
        public void Md5GivesSixteenLowerHexCharactersAndLeavesEmptyAsItIs()
        {
            Assert.Equal("3cd24fb0d6963f7d", Update.Md5("abc"));
            Assert.Equal("", Update.Md5(""));
        }
    }
}
