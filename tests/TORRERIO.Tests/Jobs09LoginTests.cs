/*
 * Drives the app through its login screens and shift menu, starting each test from a fresh
 * AppSession, typing and tapping by label and waiting for text in the session's transcript. Each
 * test then checks the server's store for what the steps changed. The position that one wait
 * returns is often passed as the start of a later wait, which ties the checks to the order in
 * which pages and messages appear. Until polls a condition on the store, with a description and a
 * timeout in seconds, for effects that reach the server after the screen has already moved on.
 */
using System.Collections.Generic;
using Xunit;

namespace TORRERIO.Tests
{
    /// <summary>
    /// Step 9: log in (J1), forgotten password (J2), temporary password (J3), on and off duty and sign out (J5), own profile (J24).
    /// </summary>
    public class Jobs09LoginTests
    {
        /// <summary>
        /// The email field as rendered when it is empty. After sign-out the login page must show
        /// this rather than the last officer's address, which is how the cleared session is
        /// checked.
        /// </summary>
        private const string NoEmail = "Email: [          ]";

        [Fact]
        public void J1_LoggingInOpensTheHomeJoinsTheHubAndTheScreensReadTheSession()
        {
            // A fresh session per test, disposed at its end, keeps one test's login, duty state
            // and store changes out of the next.
            using var session = new AppSession();
            int home = session.LogIn("james.carter@metro.police", "FieldOne#1");
            // The home text is looked for only after the position LogIn returned, so it must come
            // from the page that logging in reached.
            session.WaitFor("Activate to view briefs", home);
            var james = session.Store.OfficerByEmail("james.carter@metro.police").Agent;
            // Joining the hub reaches the server apart from the login itself, so the test polls
            // for up to 15 seconds until there is a live connection under the officer's id and the
            // online flag is set; both are needed.
            session.Until(s => s.Connections.GetValueOrDefault(james.Id) > 0 && james.IsOnline, "the hub joined and the officer online", 15);

            // Going on duty reaches the server with App.AgentId, and the brief needs App.IncidentId and App.AuthToken.
            int brief = session.GoOnDuty();
            session.WaitFor("Fire department confirms an accelerant", brief);
            session.Until(s => s.OfficerByEmail("james.carter@metro.police").OnDuty, "the officer on duty", 15);
        }

        [Fact]
        public void J1_AMalformedEmailKeepsLoginDisabledAndAWrongPasswordShowsTheServersMessage()
        {
            using var session = new AppSession();
            session.WaitFor("--- LoginPage ---");
            // Marks the transcript's current length so that the waits below start there and text
            // from earlier steps cannot satisfy them.
            int from = session.Transcript.Length;
            session.Do("type Email james.carter@metro").Do("type Password FieldOne#1");
            int invalid = session.WaitFor("Enter valid email address", from);
            // The disabled Login is looked for after the validation message, so the button must
            // still be disabled once the malformed email has been judged.
            session.WaitFor("( Login ) (disabled)", invalid);

            from = session.Transcript.Length;
            session.Do("type Email james.carter@metro.police").Do("type Password FieldOne#9").Do("tap Login");
            session.WaitFor("Invalid e-mail or password.", from);
            // The home page's header must appear nowhere in the transcript, so a wrong password
            // leaves the app on the login page.
            Assert.DoesNotContain("--- TORRERIO ---", session.Transcript);
        }

        [Fact]
        public void J2_ForgotPasswordIssuesATemporaryPasswordThatLogsIn()
        {
            using var session = new AppSession();
            session.WaitFor("--- LoginPage ---");
            session.Do("tap Forgot password?");
            int form = session.WaitFor("--- ForgotPasswordPage ---");
            session.Do("type Email aisha.khan@metro.police").Do("tap Send");
            // Sending the form returns to the login page, and that position anchors the later wait
            // for the reset page.
            int back = session.WaitFor("--- LoginPage ---", form);

            var aisha = session.Store.OfficerByEmail("aisha.khan@metro.police");
            Assert.True(aisha.Agent.IsTemporaryPassword);
            // The store now holds a new password, flagged as temporary and different from the
            // seeded one; the test reads it back to log in with.
            Assert.NotEqual("FieldTwo#2", aisha.Password);

            session.Do("type Email aisha.khan@metro.police").Do("type Password " + aisha.Password).Do("tap Login");
            session.WaitFor("--- ResetPasswordPage ---", back);
        }

        [Fact]
        public void J3_ATemporaryPasswordIsReplacedAndTheNewOneLogsIn()
        {
            using var session = new AppSession();
            session.WaitFor("--- LoginPage ---");
            session.Do("type Email tom.becker@metro.police").Do("type Password Welcome#2024").Do("tap Login");
            int reset = session.WaitFor("--- ResetPasswordPage ---");
            session.Do("type newPassword Harbor#2025").Do("type reEnterNewPassword Harbor#2025").Do("tap Submit");
            // After Submit the login page comes back with the email already filled in, so only the
            // password is typed further down.
            int login = session.WaitFor("--- LoginPage ---", reset);
            session.WaitFor("Email: [tom.becker@metro.police]", login);

            var tom = session.Store.OfficerByEmail("tom.becker@metro.police");
            Assert.Equal("Harbor#2025", tom.Password);
            Assert.False(tom.Agent.IsTemporaryPassword);

            session.Do("type Password Harbor#2025").Do("tap Login");
            // The inner wait finds the home header after the login page, and the home text is then
            // looked for after that header.
            session.WaitFor("Activate to view briefs", session.WaitFor("--- TORRERIO ---", login));
        }

        [Fact]
        public void J3_ANewPasswordTooShortOrWithoutASpecialCharacterIsRefused()
        {
            using var session = new AppSession();
            session.WaitFor("--- LoginPage ---");
            session.Do("type Email tom.becker@metro.police").Do("type Password Welcome#2024").Do("tap Login");
            int reset = session.WaitFor("--- ResetPasswordPage ---");
            // a matching password that is too short keeps Submit disabled
            session.Do("type newPassword Hb#2025").Do("type reEnterNewPassword Hb#2025");
            // Seven characters with a special character still keep Submit disabled. Waiting first
            // for the re-entry field to show seven masks makes sure both entries were typed before
            // the button is checked.
            session.WaitFor("( Submit ) (disabled)", session.WaitFor("Re-Enter New Password: [*******]", reset));
            // Tapping the disabled Submit must change nothing. The next pair is long enough but
            // has no special character, so this time Submit is answered with a message.
            session.Do("tap Submit").Do("type newPassword Harbor2025").Do("type reEnterNewPassword Harbor2025").Do("tap Submit");
            session.WaitFor("Password must have at least one special character", reset);

            var tom = session.Store.OfficerByEmail("tom.becker@metro.police");
            // Neither attempt reached the store: the password is still the temporary one and is
            // still flagged as temporary.
            Assert.Equal("Welcome#2024", tom.Password);
            Assert.True(tom.Agent.IsTemporaryPassword);
        }

        [Fact]
        public void J5_OnDutyThenOffDutyWithAReasonSignsOutAndClearsTheSession()
        {
            using var session = new AppSession();
            session.LogIn("james.carter@metro.police", "FieldOne#1");
            session.GoOnDuty();
            var james = session.Store.OfficerByEmail("james.carter@metro.police");
            session.Until(_ => james.OnDuty && james.Agent.IsOnline, "the officer on duty and online", 15);

            int from = session.Transcript.Length;
            // The duty switch sits in the menu, so the menu is opened and its Sign Out entry
            // awaited before the switch is tapped.
            session.Do("tap menu").Do("wait Sign Out").Do("tap switch");
            int popup = session.WaitFor("## Popup", from);
            session.Do("tap My shift is over").Do("type Reason for ending the shift Called back to the station").Do("tap Submit");
            int login = session.WaitFor("--- LoginPage ---", popup);
            session.WaitFor(NoEmail, login);

            // The reason typed in the popup must be stored exactly as typed, together with off
            // duty and offline.
            session.Until(_ => !james.OnDuty && james.OffDutyReason == "Called back to the station" && !james.Agent.IsOnline,
                "off duty with the reason and offline", 15);
        }

        [Fact]
        public void J5_OffDutyNeedsAReasonOrShiftEndAndSignOutOnDutyStillGoesOffDuty()
        {
            using var session = new AppSession();
            session.LogIn("james.carter@metro.police", "FieldOne#1");
            session.GoOnDuty();
            var james = session.Store.OfficerByEmail("james.carter@metro.police");
            session.Until(_ => james.OnDuty, "the officer on duty", 15);

            int from = session.Transcript.Length;
            session.Do("tap menu").Do("wait Sign Out").Do("tap switch");
            int popup = session.WaitFor("## Popup", from);
            session.Do("tap My shift is over").Do("tap Submit");
            // Submitting with the shift-over choice but no reason is refused with an alert.
            int refused = session.WaitFor("Reason should not be empty", popup);
            session.Do("answer Ok").Do("tap Cancel").Do("tap menu");
            // After the alert is dismissed and the popup cancelled, the reopened menu must still
            // show the switch on, and the store keeps the officer on duty.
            session.WaitFor("switch: <on>", refused);
            Assert.True(james.OnDuty);

            from = session.Transcript.Length;
            // Signing out while still on duty, without using the switch, must still end both the
            // duty and the hub presence.
            session.Do("tap Sign Out");
            session.WaitFor("--- LoginPage ---", from);
            session.Until(_ => !james.OnDuty && !james.Agent.IsOnline, "off duty and offline", 15);
        }

        [Fact]
        public void J24_TheMenusProfileEntryShowsTheOfficersNameEmailAndPhone()
        {
            using var session = new AppSession();
            session.LogIn("aisha.khan@metro.police", "FieldTwo#2");
            var aisha = session.Store.OfficerByEmail("aisha.khan@metro.police").Agent;
            int from = session.Transcript.Length;
            session.Do("tap menu").Do("wait Sign Out").Do("tap View Profile");
            int profile = session.WaitFor("--- PROFILE ---", from);
            // Name, phone and email are each looked for from the same start after the profile
            // header, so their order among themselves is not checked.
            session.WaitFor(aisha.Name, profile);
            session.WaitFor(aisha.CellPhone, profile);
            session.WaitFor(aisha.Email, profile);
        }
    }
}
