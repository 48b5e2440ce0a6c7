/*
 * Exercises login, registration, invitations, profiles and the directory, checklists and forms
 * through the core's SecurityManager and other managers, asserting on both the returned results
 * and the server's State. All tests share one ServerFixture, so server-side login codes,
 * invitations and registered users persist between them. The aliases shorten nested result enums.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Domain.Checklists;
using Lanveria.Mobile.Mothership.Domain.Registration;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Infrastructure.WebServices;
using Lanveria.Server;
using Xunit;
using Failure = Lanveria.Mobile.Mothership.Application.GenerateLoginTokenResult.FailureReason;
using Login = Lanveria.Mobile.Mothership.Application.ValidateLoginTokenResult.ValidationResult;
using Invite = Lanveria.Mobile.Mothership.Application.ValidateRegistrationTokenResult.ValidationResult;

namespace Lanveria.Tests
{
    /// <summary>The jobs of the server replacement, through the core's own managers and Lanveria.Mobile's RestClient.</summary>
    public class ServerTests : IClassFixture<ServerFixture>
    {
        private const string Network = "net-general";
        private const string Ada = "ada.mokoena@lanveria.test";
        private readonly ServerFixture _fixture;
        private State State => _fixture.Server.State;
        /// <summary>
        /// Resolved on every access, so it follows whichever container is current.
        /// </summary>
        private static SecurityManager Security => Ioc.Get<SecurityManager>();

        public ServerTests(ServerFixture fixture) => _fixture = fixture;

        [Fact]
        public async Task LoginByEmailAndBySmsWithTheSentCodeEstablishesTheContext()
        {
            var context = await _fixture.LoginAs(Ada);
            Assert.Equal(SecurityContext.ContextState.Established, context.State);
            Assert.Equal(("user-ada", "Ada"), (context.UserId, context.FirstName));
            Assert.Equal(Network, context.Networks.Single().NetworkId);
            Assert.Contains(context.Networks[0].Permissions, p => p.Permission == NetworkPermissions.InviteNetwork && p.HasPermission);

            Assert.True((await Security.GenerateSmsToken("+27821230001")).IsSuccess);
            // The SMS code is read from the server keyed "sms:" plus the number; the context then
            // belongs to user-ada, so the server ties this number to Ada.
            var sms = await Security.AuthenticateSmsToken("+27821230001", State.LoginCodes["sms:+27821230001"].Code);
            Assert.Equal(Login.SucceededValidation, sms.Result);
            Assert.Equal("user-ada", Ioc.Get<SecurityContext>().UserId);
        }

        [Fact]
        public async Task WrongCodesUnknownAddressesAndTooManyTriesAreRefused()
        {
            // An address the server does not know is refused with AccessDenied.
            Assert.Equal(Failure.AccessDenied, (await Security.GenerateEmailToken("nobody@lanveria.test")).Reason);
            const string ben = "ben.naidoo@lanveria.test";
            Assert.True((await Security.GenerateEmailToken(ben)).IsSuccess);
            // Chooses a code that always differs from the real one: if the real code is 000000,
            // 111111 is used instead.
            var wrong = State.LoginCodes["mail:" + ben].Code == "000000" ? "111111" : "000000";
            for (var i = 0; i < State.MaxWrongTries; i++)
            {
                // Each of the MaxWrongTries attempts must fail.
                Assert.Equal(Login.FailedValidation, (await Security.AuthenticateEmailToken(ben, wrong)).Result);
            }
            // Once the tries are used up, even the correct code is refused.
            Assert.Equal(Login.TooManyAttempts, (await Security.AuthenticateEmailToken(ben, State.LoginCodes["mail:" + ben].Code)).Result);
            // One code was already sent above, so this loop brings the count to MaxCodesSent; for
            // example, with a limit of 3 it sends two more, and the next request is refused.
            for (var i = 1; i < State.MaxCodesSent; i++)
            {
                await Security.GenerateEmailToken(ben);
            }
            Assert.Equal(Failure.ThresholdExceeded, (await Security.GenerateEmailToken(ben)).Reason);
        }

        [Fact]
        public async Task RegistrationFromEachInvitationLogsTheNewUserIn()
        {
            // Logs out so the registration starts without a context.
            Security.InitiateLogoutByUser();
            var email = new EmailRegistration("dan.pillay@lanveria.test", "EM-4821") { Title = "Dr", FirstName = "Dan", LastName = "Pillay", MobileNumber = "+27821230004", JobTitle = "Intern" };
            Assert.Equal(Invite.SucceededValidation, (await Security.ValidateEmailRegistrationToken(email)).Result);
            Assert.Equal(RegistrationResult.RegisteredAndAuthenticated, await Security.Register(email));
            Assert.Equal("Dan", Ioc.Get<SecurityContext>().FirstName);

            // Country code and national number come first, then the invitation code.
            var sms = new SmsRegistration("27", "0821230005", "sm7395") { RegistrationEmail = "eve@lanveria.test", Title = "Ms", FirstName = "Eve", LastName = "Dlamini", MobileNumber = "+27821230005", JobTitle = "Nurse" };
            Assert.Equal(Invite.SucceededValidation, (await Security.ValidateSmsRegistrationToken(sms)).Result);
            // Validation can leave a context behind, so it is logged out again before registering.
            Security.InitiateLogoutByUser();
            Assert.Equal(RegistrationResult.RegisteredAndAuthenticated, await Security.Register(sms));
            Assert.Equal(Network, State.UserByEmail("eve@lanveria.test").Memberships.Single().NetworkId);
            // A second registration with the same code is refused as an invalid token.
            Assert.Equal(RegistrationResult.FailedRegistrationTokenInvalid, await Security.Register(sms));
        }

        [Fact]
        public async Task ExpiredOrUnknownInvitationIsRefused()
        {
            // Adds an invitation straight to server state that expired a day ago.
            State.Invitations.Add(new State.Invitation { Kind = "mail", Address = "old@lanveria.test", Code = "OLD111", Network = Network, InvitedBy = "user-ada", Expires = DateTime.UtcNow.AddDays(-1) });
            Assert.Equal(Invite.FailedValidationTokenExpired, (await Security.ValidateEmailRegistrationToken(new EmailRegistration("old@lanveria.test", "OLD111"))).Result);
            // An unknown code for the same address is refused as invalid rather than expired.
            Assert.Equal(Invite.FailedValidationInvalidToken, (await Security.ValidateEmailRegistrationToken(new EmailRegistration("old@lanveria.test", "NOPE22"))).Result);
        }

        [Fact]
        public async Task ProfileIsReadAndUpdatedAndTheDirectoryFindsMembers()
        {
            await _fixture.LoginAs(Ada);
            var directory = Ioc.Get<DirectoryManager>();
            var profile = await directory.RetrieveProfileInfo("user-cara", Network);
            Assert.Equal(("Cara", "Paediatrics"), (profile.FirstName, profile.Speciality));

            var mine = await directory.RetrieveProfileInfo("user-ada", Network);
            // A second fetch gives a separate object to edit, while UpdateProfile receives the old
            // and new versions.
            var edited = await directory.RetrieveProfileInfo("user-ada", Network);
            edited.JobTitle = "Senior Registrar";
            Assert.True((await directory.UpdateProfile(mine, edited)).Success);
            Assert.Equal("Senior Registrar", (await directory.RetrieveProfileInfo("user-ada", Network)).JobTitle);

            var found = await directory.RetrieveList(Network, "paed");
            // The search must find exactly one member.
            Assert.Equal("user-cara", found.Single().UserId);
        }

        [Fact]
        public async Task InviteIsSentByAMemberWhoseNetworkPermitsIt()
        {
            var context = await _fixture.LoginAs(Ada);
            var sent = await new EmailInvite(Network, "Fay Khumalo", "fay@lanveria.test").Submit(Ioc.Get<ApiClient>(), EndpointAddress.EmailInvite, context.ApiToken);
            Assert.True(sent.Success);
            Assert.Equal(Network, State.Invitations.Single(i => i.Address == "fay@lanveria.test").Network);
            var again = await new EmailInvite(Network, "Ben", "ben.naidoo@lanveria.test").Submit(Ioc.Get<ApiClient>(), EndpointAddress.EmailInvite, context.ApiToken);
            // An invitation to an address that is already a member must fail.
            Assert.False(again.Success);
        }

        [Fact]
        public async Task ChecklistsAreListedAndIssuedWithTheChecklistToken()
        {
            await _fixture.LoginAs(Ada);
            var checklists = Ioc.Get<ChecklistManager>();
            var (fresh, issued) = await checklists.GetChecklistList(Network, "srv.ward7");
            Assert.Equal(3, fresh.Count);
            Assert.Empty(issued);
            // Issues the second of the three fresh checklists.
            var (ok, reply) = await checklists.IssueChecklist(Network, "srv.ward7", fresh[1]);
            Assert.True(ok);
            // The issued list must contain the new id, named Discharge.
            Assert.Equal("Discharge", (await checklists.RetriveIssuedList(Network, "srv.ward7")).Single(i => i.IssuedChecklistId == reply.Content.IssuedChecklistId).Name);
        }

        [Fact]
        public async Task FormsAreListedAndIssuedWithAPageTheServerServes()
        {
            await _fixture.LoginAs(Ada);
            var forms = Ioc.Get<FormsManager>();
            var list = await forms.RetrieveList(Network, "srv.ward7");
            Assert.Equal(new[] { "Incident report", "Patient feedback" }, list.Select(f => f.FormName));
            var (ok, reply) = await forms.RequestForm(Network, "srv.ward7", list[1].FormId);
            Assert.True(ok);
            // The attachment URL is fetched with a plain HttpClient, so the page is served without
            // the core's client.
            var page = await new HttpClient().GetStringAsync(reply.data.IssuedForms.Single().Attachment.Buttons[0].Url);
            Assert.Contains("Patient feedback", page);
        }
    }
}
