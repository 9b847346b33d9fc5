/*
 * Runs the Login scene with a single show command and checks that World, with its components, the
 * filled version text and the pop-up container are all printed.
 */
using Xunit;

namespace Tests
{
    public class HostTests
    {
        [Fact]
        public void LoginSceneShowsWorldWithItsFilledFields()
        {
            var output = Game.Run("show", "Login");

            Assert.Contains("World [LoginController, FBholder]", output);
            Assert.Contains("versionTxt [Text] text=\"Version 1.52\"", output);
            Assert.Contains("PopUpContainer", output);
        }
    }
}
