/*
 * Drives the Preloader and Login scenes through Game.Run scripts made of text commands (wait,
 * call, type, click, show, load, key) and asserts on the printed output. Canned server answers are
 * passed per endpoint, either as a JSON string or as null; the tests expect null to surface as a
 * failed request. The LogIn helper builds the email-login script that most tests extend. Many
 * checks are scoped with After to a scene marker, so a line printed before that scene does not
 * count.
 */
using System.Collections.Generic;
using Xunit;

namespace Tests
{
    /// <summary>The Preloader and the Login scene (email login and its answers, registration, forgot password, Facebook, auto-login).</summary>
    public class LoginTests
    {
        /// <summary>
        /// Slash path of the cloned login form under the pop-up container; command targets are
        /// paths into the scene hierarchy, and field names are appended to this prefix.
        /// </summary>
        const string Form = "PopUp/PopUpContainer/LoginForm(Clone)/";
        /// <summary>
        /// Same prefix scheme for the registration form, which the login form's Create button
        /// opens.
        /// </summary>
        const string Reg = "PopUp/PopUpContainer/RegistrationForm(Clone)/";
        const string Api = "blog/public/api/";

        /// <summary>
        /// Waits for the scene, opens the login form through World, fills Email and the fixed
        /// password secret, presses Ok and waits a second for the answer. Callers append further
        /// commands after the trailing newline.
        /// </summary>
        static string LogIn(string email) => "wait 1\ncall World OnNormalLoginClicked\ntype " + Form + "Email " + email + "\ntype " + Form + "Password secret\nclick " + Form + "Ok\nwait 1\n";

        [Fact]
        public void PreloaderKeepsThePushIdAndOpensLogin()
        {
            // Uses the default starting scene, which the first assertion shows is Preloader.
            var output = Game.Run(LogIn("player@example.com"));

            Assert.Contains("scene: Preloader\n", output);
            // The login2 post must carry the push and device ids kept by the Preloader plus
            // version=52, and it must come after Login starts.
            Assert.Contains("login2 email=player@example.com password=secret FCM_ID=00000000-0000-4000-8000-000000000001 DEVICE_ID=standin-device-0001 STATUS=true version=52", output.After("scene: Login"));
        }

        [Fact]
        public void LoginWithoutPushIdHidesTheButtonsAndDoesNothing()
        {
            // Starting directly in Login skips the Preloader, so no push id is kept; both login
            // buttons must be hidden and no web request may be made.
            var output = Game.Run("wait 0.5\nshow World", "Login");

            Assert.Contains("buttonFB (inactive)", output);
            Assert.Contains("buttonMember (inactive)", output);
            Assert.DoesNotContain("www:", output);
        }

        [Fact]
        public void FishDataIsFilledAtStartForTheGuestGame()
        {
            // Never logs in: it loads FreeMode and casts off, and reaching Game after FreeMode
            // shows the guest game already had its fish data.
            var output = Game.Run("wait 1\nload FreeMode\nclick World/gui/CastOffButton\nwait 0.1");

            Assert.Contains("scene: Game", output.After("scene: FreeMode"));
        }

        [Fact]
        public void EmailLoginShowsThePlayerInMainMenu()
        {
            var output = Game.Run(LogIn("player@example.com") + "show World/gui/texts");

            Assert.Contains("userName [Text] text=\"Angler\"", output.After("scene: MainMenu"));
        }

        [Fact]
        public void LoginRequestThatFailsShowsTryAgainLater()
        {
            // A null login2 answer is expected to print 404 Not Found and the generic failure
            // text, and the player must stay out of MainMenu.
            var output = Game.Run(LogIn("player@example.com") + "show World/Info", answers: Game.Answers("login2", null));

            Assert.Contains("-> 404 Not Found", output);
            Assert.Contains("text=\"FAIL. TRY AGAIN LATER\"", output);
            Assert.DoesNotContain("scene: MainMenu", output);
        }

        [Theory]
        [InlineData("nobody@example.com", "", "Info [Text, Animator] text=\"Wrong email or password\"", "  email_login [Button]\n")]
        [InlineData("old@example.com", "call World OpenStoreLink", "openStoreBtn [Button]", "url: https://play.google.com/store/apps/details?id=com.fenmenia.jackpotfishing")]
        [InlineData("again@example.com", "call World OnAlreadyLoginClick\nwait 0.5", "  alreadyLogin\n", "logout_already_login email=again@example.com password=secret")]
        public void LoginAnswersOtherThanSuccessStayInLogin(string email, string then, string shown, string after)
        {
            var output = Game.Run(LogIn(email) + "show World\n" + then, answers: new Dictionary<string, string>
            {
                { Api + "login2/old@example.com.json", "{\"status\": \"Failed\", \"code\": \"Old Version\", \"msg\": \"Please update the game\"}" },
                { Api + "login2/again@example.com.json", "{\"status\": \"Already Login\", \"code\": \"\", \"msg\": \"\"}" },
            });

            Assert.Contains(shown, output);
            Assert.Contains(after, output);
            Assert.DoesNotContain("scene: MainMenu", output);
            Assert.Equal(email == "again@example.com" ? 2 : 1, Game.Count(output, "www: POST http://dev.gameserver.example/blog/public/api/login2"));
        }

        [Fact]
        public void VerifikasiAnswerAsksForAValidAddressAndSendsItAgain()
        {
            // An invalid address first leaves verifyButton not interactable; a valid one enables
            // it, and only then is SendReVerifikasi called.
            var output = Game.Run(LogIn("player@example.com") + "show World/ReVerifikasi\ntype World/ReEmail not-an-address\nwait 0.1\nshow World/verifyButton\n"
                + "type World/ReEmail new@example.com\nwait 0.1\nshow World/verifyButton\ncall World SendReVerifikasi\nwait 1\nshow World/Info",
                answers: Game.Answers("login2", "{\"status\": \"Verifikasi\", \"msg\": \"Verify your email\", \"data\": {\"name\": \"Angler\", \"phone\": \"0812\"}}"));

            // The Verifikasi answer triggers update_photo_old for the old email. Resending chains
            // verifikasi_email_old with a registration post that uses the new email and the name
            // from the answer's data.
            Assert.Contains("update_photo_old email_old=player@example.com", output);
            Assert.Contains("ReVerifikasi\nverifyButton [Button] (not interactable)\nverifyButton [Button]\n", output);
            Assert.Contains("verifikasi_email_old email_old=player@example.com email_new=new@example.com password=secret", output);
            Assert.Contains("fenmenia_register email=new@example.com password=secret name=Angler", output);
            Assert.Contains("text=\"A verification link has been sent to your email\"", output);
        }

        [Fact]
        public void FromOldAnswerFillsTheRegistrationForm()
        {
            // TrimEnd drops the trailing slash so that show targets the form itself rather than a
            // child.
            var output = Game.Run(LogIn("player@example.com") + "show " + Reg.TrimEnd('/'),
                answers: Game.Answers("login2", "{\"status\": \"Failed\", \"code\": \"FromOld\", \"msg\": \"Register again\", \"dataOld\": {\"email_old\": \"old@example.com\", \"name\": \"Oldie\", \"phone\": \"0812\"}}"));

            // A FromOld code must copy email_old, name and phone from dataOld into the three
            // registration inputs, in that order.
            Assert.Contains("Email [InputField] input=\"old@example.com\"\n  Name [InputField] input=\"Oldie\"\n  Phone [InputField] input=\"0812\"", output);
        }

        [Fact]
        public void RegistrationSendsRegisterThenFenmenia()
        {
            // Angler88 has eight characters, the upper bound of the name rule, so the registration
            // goes through.
            var output = Game.Run("wait 1\ncall World OnNormalLoginClicked\nclick " + Form + "Create\ntype " + Reg + "Email new@example.com\ntype " + Reg + "Password pw\n"
                + "type " + Reg + "Name Angler88\nclick " + Reg + "Ok\nwait 1\nshow World/Info");

            // Phone is left empty and is expected to be sent as 0, with c_password repeating the
            // password.
            Assert.Contains("register email=new@example.com password=pw c_password=pw name=Angler88 phone=0", output);
            Assert.Contains("fenmenia_register email=new@example.com password=pw name=Angler88", output);
            Assert.Contains("text=\"Registration successful, please check your email to verify your account\"", output);
        }

        /// <summary>
        /// Al has 2 characters and Angler999 has 9, both outside 3 to 8 and refused before any
        /// request. Ang has 3, so register is posted and the canned Failed answer's msg is shown.
        /// </summary>
        [Theory]
        [InlineData("Al", "text=\"USER NAME MIN 3 AND MAX 8 CHAR\"")]
        [InlineData("Angler999", "text=\"USER NAME MIN 3 AND MAX 8 CHAR\"")]
        [InlineData("Ang", "text=\"Taken\"")]
        public void RegistrationKeepsTheNameRuleAndShowsARefusal(string name, string shown)
        {
            var output = Game.Run("wait 1\ncall World OnNormalLoginClicked\nclick " + Form + "Create\ntype " + Reg + "Name " + name + "\nclick " + Reg + "Ok\nwait 1\nshow World/Info",
                answers: Game.Answers("register", "{\"status\": \"Failed\", \"msg\": \"Taken\"}"));

            Assert.Contains(shown, output);
            // A server line for register appears only when the name passed the local check, which
            // is true only for Ang.
            Assert.Equal(name == "Ang", output.Contains("server: blog/public/api/register "));
            // No row may go on to the second registration post, whether it was refused locally or
            // by the server.
            Assert.DoesNotContain("fenmenia_register", output);
        }

        [Fact]
        public void ForgotPasswordPostsResetAndShowsTheMessage()
        {
            // With the email typed, the reset post carries it and the answer's message is shown in
            // World/Info.
            var output = Game.Run("wait 1\ncall World OnForgot\ntype PopUp/PopUpContainer/ForgotPassword(Clone)/Email player@example.com\nclick PopUp/PopUpContainer/ForgotPassword(Clone)/Ok\nwait 1\nshow World/Info");

            Assert.Contains("reset email=player@example.com", output);
            Assert.Contains("text=\"A link to reset your password has been sent to your email\"", output);
        }

        [Fact]
        public void FacebookSignsInAndSignsInAgainWhenLoginReloads()
        {
            // Signs in through KlikInit, then reloads Login. The Facebook id must serve as the
            // login2 password, and the whole sign-in must repeat, so register_via_fb and MainMenu
            // each appear twice.
            var output = Game.Run("wait 1\ncall World KlikInit\nwait 1\nload Login\nwait 1");

            Assert.Contains("register_via_fb fbid=100000000000001 email=fisher@example.com", output);
            Assert.Contains("login2 email=player@example.com password=100000000000001", output);
            Assert.Equal(2, Game.Count(output, "www: POST http://dev.gameserver.example/blog/public/api/register_via_fb"));
            Assert.Equal(2, Game.Count(output, "scene: MainMenu"));
        }

        [Fact]
        public void FacebookRegisterAsksForAUserNameOfThreeToEight()
        {
            // DealName names the behaviour's object after the profile's first name, so World is then "Fisher".
            var output = Game.Run("wait 1\ncall World KlikInit\nwait 1\nshow Fisher/UpdateUsername\ntype Fisher/nameInput Al\ncall Fisher updateEmailVoid\nshow Fisher/Info\n"
                + "type Fisher/nameInput Fishy\ncall Fisher updateEmailVoid\nwait 1.5", answers: Game.Answers("register_via_fb", "{\"status\": \"Register\"}"));

            // The Register status must open UpdateUsername, and Al must be refused with the
            // three-to-eight message.
            Assert.Contains("UpdateUsername\n", output);
            Assert.Contains("text=\"USER NAME MIN 3 DAN MAX 8 KARAKTER\"", output);
            // update_via_fb is posted once, for Fishy only, and the registration that follows
            // carries that name.
            Assert.Equal(1, Game.Count(output, "server: blog/public/api/update_via_fb"));
            Assert.Contains("tukarpoin_register email=fisher@example.com password=100000000000001 name=Fishy", output);
            Assert.Contains("scene: MainMenu", output);
        }

        [Fact]
        public void FacebookAnswerWithoutEmailAsksForOneAndKeepsTheFormWhileEmpty()
        {
            var email = "PopUp/PopUpContainer/EnterEmailForm(Clone)/";
            // Pressing Ok while the email field is still empty must keep the form open without an
            // error; only a typed address lets the registration go through.
            var output = Game.Run("wait 1\ncall World KlikInit\nwait 1\nclick " + email + "Ok\nwait 0.1\ntype " + email + "Email typed@example.com\nclick " + email + "Ok\nwait 1",
                answers: Game.Answers("register_via_fb", "{\"status\": \"Success\", \"data\": {\"email\": \"\", \"name\": \"Angler\", \"phone\": \"\"}}"));

            Assert.DoesNotContain("error:", output);
            // The answer's empty email is replaced by the typed one, and its empty phone is sent
            // as 0.
            Assert.Contains("tukarpoin_register email=typed@example.com password=100000000000001 name=Angler username=Angler phone_number=0", output);
            Assert.Contains("scene: MainMenu", output);
        }

        [Fact]
        public void FacebookSuccess2ShowsTheMessage()
        {
            // Success2 shows the answer's msg and re-enables the email button, and it must not go
            // on to login2.
            var output = Game.Run("wait 1\ncall World KlikInit\nwait 1\nshow Fisher/Info\nshow Fisher/email_login", answers: Game.Answers("register_via_fb", "{\"status\": \"Success2\", \"msg\": \"Linked\"}"));

            Assert.Contains("Info [Text, Animator] text=\"Linked\"", output);
            Assert.Contains("email_login [Button]\n", output);
            Assert.DoesNotContain("login2", output);
        }

        [Fact]
        public void FacebookProfileThatFailsShowsTheErrorAndFreesTheButtons()
        {
            // An empty FB_ID setting makes the profile step fail: its message must reach the
            // pop-up container, the buttons must be freed and no registration may be posted.
            var output = Game.Run("wait 1\ncall World KlikInit\nwait 1\nshow PopUp/PopUpContainer\nshow World/email_login", settings: new Dictionary<string, string> { { "FB_ID", "" } });

            Assert.Contains("Gagal login dari Facebook", output);
            Assert.Contains("email_login [Button]\n", output);
            Assert.DoesNotContain("register_via_fb", output);
        }

        [Fact]
        public void FacebookRegisterThatFailsFreesTheButtons()
        {
            // A failed register_via_fb must show its own retry message and leave the email button
            // usable.
            var output = Game.Run("wait 1\ncall World KlikInit\nwait 1\nshow Fisher/Info\nshow Fisher/email_login", answers: Game.Answers("register_via_fb", null));

            Assert.Contains("text=\"Terjadi kesalahan dalam registrasi Facebook, silahkan dicoba lagi\"", output);
            Assert.Contains("email_login [Button]\n", output);
        }

        [Fact]
        public void FacebookLoginRequestThatFailsFreesTheButtons()
        {
            // A failed login2 after the Facebook sign-in falls back to the generic failure text
            // and frees the buttons.
            var output = Game.Run("wait 1\ncall World KlikInit\nwait 1\nshow Fisher/Info\nshow Fisher/email_login", answers: Game.Answers("login2", null));

            Assert.Contains("text=\"FAIL. TRY AGAIN LATER\"", output);
            Assert.Contains("email_login [Button]\n", output);
        }

        [Fact]
        public void ForgotPasswordRequestThatFailsShowsTryAgainLater()
        {
            // Ok is pressed with the email field empty; after the failed reset, the forgot button
            // must be usable again and the pop-up listing must no longer hold the ForgotPassword
            // form.
            var output = Game.Run("wait 1\ncall World OnForgot\nclick PopUp/PopUpContainer/ForgotPassword(Clone)/Ok\nwait 1\nshow World/Info\nshow World/forgot_button\nshow PopUp",
                answers: Game.Answers("reset", null));

            Assert.Contains("text=\"FAIL. TRY AGAIN LATER\"", output);
            Assert.Contains("forgot_button [Button]\n", output);
            // Only output after the forgot button is shown is checked, which covers the PopUp
            // listing printed last.
            Assert.DoesNotContain("ForgotPassword(Clone)", output.After("forgot_button"));
        }

        [Fact]
        public void VerifikasiPhotoRequestThatFailsFreesTheButtons()
        {
            // A Verifikasi login is followed by a failed update_photo_old, which must show the
            // failure text and free the buttons.
            var output = Game.Run(LogIn("player@example.com") + "show World/Info\nshow World/email_login",
                answers: Game.Answers("login2", "{\"status\": \"Verifikasi\", \"msg\": \"Verify your email\", \"data\": {\"name\": \"Angler\", \"phone\": \"0812\"}}", "update_photo_old", null));

            Assert.Contains("text=\"Fail. Something Happen\"", output);
            Assert.Contains("email_login [Button]\n", output);
        }

        [Fact]
        public void VerifikasiSentAgainThatFailsFreesTheButtons()
        {
            // With verifikasi_email_old failing, no registration post may follow the resend.
            var output = Game.Run(LogIn("player@example.com") + "call World SendReVerifikasi\nwait 1\nshow World/Info\nshow World/email_login",
                answers: Game.Answers("login2", "{\"status\": \"Verifikasi\", \"msg\": \"Verify your email\", \"data\": {\"name\": \"Angler\", \"phone\": \"0812\"}}", "verifikasi_email_old", null));

            Assert.Contains("text=\"Fail. Something Happen\"", output);
            Assert.Contains("email_login [Button]\n", output);
            Assert.DoesNotContain("fenmenia_register", output);
        }

        [Fact]
        public void LoginReloadedLogsInWithTheKeptEmailOnlyAfterASuccess()
        {
            // Two separate runs: after a successful login, the reloaded Login posts login2 again
            // with the kept email and reaches MainMenu; after a refused one, it posts nothing.
            var kept = Game.Run(LogIn("player@example.com") + "load Login\nwait 1");
            var refused = Game.Run(LogIn("nobody@example.com") + "load Login\nwait 1");

            Assert.Contains("login2 email=player@example.com password=secret", kept.After("scene: Login"));
            Assert.Contains("scene: MainMenu", kept.After("scene: Login"));
            Assert.DoesNotContain("login2", refused.After("scene: Login"));
        }

        [Fact]
        public void CancelReloadsLoginAndEscapeQuits()
        {
            // Cancel reloads Login, so its marker appears twice; Escape then quits, and the output
            // must end with two quit lines.
            var output = Game.Run("wait 1\ncall World OnNormalLoginClicked\nclick " + Form + "Cancel\nwait 0.1\nkey Escape");

            Assert.Equal(2, Game.Count(output, "scene: Login"));
            Assert.EndsWith("quit\nquit\n", output);
        }
    }
}
