/*
 * Defines seven string constants holding short codes; referring to them by name keeps every use of
 * a code on the same string.
 */
using Lanveria.Mobile.Mothership.Domain.Communication;
using Lanveria.Mobile.Mothership.Domain.Security;

namespace Lanveria.Mobile.Mothership.Infrastructure.Encryption
{	
	public class UserTokenStoreEntries
	{
		public const string LoginSalt = "LS";
		public const string StoredLogin = "SL";
		public const string AuthMethod = "AM";
        public const string CipherVersion = "CV";
        public const string CipherVersionMR = "CVMR";
        public const string DBOwner = "DBO";
		public const string DBOpenType = "DBOT";
	}
}
