/*
 * Tests the login and registration models and view models against a shared ServerFixture. IsValid
 * depends on which method, email or phone, has been chosen and on whether its entry is well
 * formed. A country code set after the number raises change notifications for validity, an invalid
 * login makes no server call, and valid invites and an SMS registration succeed on the server.
 * View model commands choose the method, so the order of commands and field edits matters.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Lanveria.Forms.Models.Login;
using Lanveria.Forms.ViewModels.Login;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Domain.Registration;
using Lanveria.Server;
using Xunit;
using Invite = Lanveria.Mobile.Mothership.Application.ValidateRegistrationTokenResult.ValidationResult;

namespace Lanveria.Tests
{
    /// <summary>Lanveria.Forms' login and registration input checks: the chosen method's entry must be filled and well formed before the screens call the core.</summary>
    public class FormsLoginTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture _fixture;

        public FormsLoginTests(ServerFixture fixture) => _fixture = fixture;

        [Fact]
        public void LoginAcceptsOnlyAWellFormedEntryForTheChosenMethod()
        {
            var login = new LoginHomeModel { EmailAddress = "ada.mokoena@lanveria.test", CountryCode = "27" };
            // No entry method has been chosen yet, so filled-in fields still don't make the model
            // valid.
            Assert.False(login.IsValid);
            login.DisplayEmailEntry = true;
            Assert.True(login.IsValid);
            login.EmailAddress = "ada.mokoena@";
            // An address with nothing after "@" fails.
            Assert.False(login.IsValid);

            login.DisplayEmailEntry = false;
            login.DisplayPhoneNumberEntry = true;
            login.LineNumber = "0821-23x001";
            // A dash and a letter in the line number make it invalid.
            Assert.False(login.IsValid);
            login.LineNumber = "0821230001";
            Assert.True(login.IsValid);
            // The leading 0 is dropped and the country code put in front, so "0821230001" with
            // "27" becomes "+27821230001".
            Assert.Equal("+27821230001", login.PhoneNumber);
        }

        [Fact]
        public void ACountryCodeChosenAfterTheNumberRechecksTheEntry()
        {
            // Each notification is recorded as the model's label plus the property name.
            var raised = new List<string>();
            var login = new LoginHomeModel { LineNumber = "0821230001" };
            var invite = new RegisterInviteCodeModel { LineNumber = "0821230005" };
            login.PropertyChanged += (sender, e) => raised.Add("login " + e.PropertyName);
            invite.PropertyChanged += (sender, e) => raised.Add("invite " + e.PropertyName);

            login.CountryCode = "27";
            invite.CountryCode = "27";

            // Superset requires all four notifications to be raised when the country code comes
            // after the number, and allows others besides.
            Assert.Superset(new HashSet<string> { "login IsValid", "login IsNotValidPhoneNumber", "invite IsValid", "invite IsNotValidPhoneNumber" }, new HashSet<string>(raised));
        }

        [Fact]
        public void LoginCommandWithTheChosenFieldEmptyMakesNoCall()
        {
            var viewModel = new LoginHomeViewModel();
            viewModel.ViaMobileCommand.Execute(null);
            viewModel.loginHomeModel.CountryCode = "27";
            viewModel.loginHomeModel.LineNumber = "0821230001";
            viewModel.OnChangeCommand.Execute(null);

            viewModel.LoginUserCommand.Execute(null);

            // No login code appears on the server after the command.
            Assert.Empty(_fixture.Server.State.LoginCodes);
        }

        [Fact]
        public async Task RegistrationNeedsAWellFormedCodeAndEntryThenValidatesTheInvite()
        {
            var email = new RegisterInviteCodeViewModel();
            email.registerInviteCode.EmailAddress = "dan.pillay@lanveria.test";
            email.registerInviteCode.InviteCode = "EM-4821";
            // The email model isn't valid until ViaEmailCommand chooses that method.
            Assert.False(email.registerInviteCode.IsValid);
            email.ViaEmailCommand.Execute(null);
            Assert.True(email.registerInviteCode.IsValid);
            Assert.Equal(Invite.SucceededValidation, (await email.VerifyCode()).Result);

            var sms = new RegisterInviteCodeViewModel();
            sms.ViaMobileCommand.Execute(null);
            sms.registerInviteCode.CountryCode = "27";
            // The code is written in lower case with a dash, and validation still succeeds.
            sms.registerInviteCode.InviteCode = "sm-7395";
            sms.registerInviteCode.LineNumber = "0821-23x005";
            Assert.False(sms.registerInviteCode.IsValid);
            sms.registerInviteCode.LineNumber = "0821230005";
            Assert.True(sms.registerInviteCode.IsValid);
            Assert.Equal(Invite.SucceededValidation, (await sms.VerifyCode()).Result);
        }

        [Fact]
        public async Task AnSmsInviteRegistersWithTheOptionalEmailLeftEmpty()
        {
            // The invitation stores the code with no dash, and it expires a day after now.
            _fixture.Server.State.Invitations.Add(new State.Invitation { Kind = "sms", Address = "+27821230066", Code = "SM2604", Network = "net-general", InvitedBy = "user-ada", Expires = DateTime.UtcNow.AddDays(1) });
            // The number is given without its leading 0, and the code with a dash.
            var registration = new RegistrationDetailsViewModel(new SmsRegistration("27", "821230066", "SM-2604"));
            registration.RegistrationDetails.SelectedTitle = "Dr";
            registration.RegistrationDetails.FirstNames = "Eve";
            registration.RegistrationDetails.LastName = "Dlamini";
            registration.RegistrationDetails.JobTitle = "Intern";

            Assert.True(registration.RegistrationDetails.IsValid);
            Assert.Equal(RegistrationResult.RegisteredAndAuthenticated, await registration.Submit());
            // The server's user for that number has no email, since none was entered.
            Assert.Null(_fixture.Server.State.UserByMobile("+27821230066").Email);
        }
    }
}
