/*
 * Starts a fresh session and checks that the login page shows empty fields and a disabled Login
 * button.
 */
using Xunit;

namespace TORRERIO.Tests
{
    public class StartTests
    {
        [Fact]
        public void TheAppStartsFromMainActivityOnTheLoginPage()
        {
            using var session = new AppSession();
            int page = session.WaitFor("--- LoginPage ---");
            session.WaitFor("Email: [", page);
            session.WaitFor("Password: [", page);
            session.WaitFor("( Login ) (disabled)", page);
        }
    }
}
