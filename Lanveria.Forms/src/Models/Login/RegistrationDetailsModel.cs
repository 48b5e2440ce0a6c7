/*
 * Bindable model for the registration details form, built from either an email or an SMS invite.
 * The invite prefills either the email address or the dialing code and national number. Each
 * setter raises a change for its own value, for IsValid and for its matching IsNotValid flag, so
 * error display can refresh. IsValid requires a title, first names, last name and job title. It
 * rejects an email or phone number only once something has been typed, and it needs an invite code
 * from whichever registration was supplied.
 */
using System;
using Lanveria.Mobile.Mothership.Domain.Registration;
using Lanveria.Mobile.ViewModels;

namespace Lanveria.Forms.Models.Login
{
	public class RegistrationDetailsModel : BaseModel
	{

		#region Ctor
		/// <summary>
		/// Leaves smsRegistration null, so IsValid reads the invite code from the email
		/// registration.
		/// </summary>
		public RegistrationDetailsModel(EmailRegistration emailRegistration)
		{
			this.emailRegistration = emailRegistration;
			EmailAddress = emailRegistration.InviteEmail;
		}

		/// <summary>
		/// Leaves emailRegistration null. EmailAddress then stays null, which
		/// IsNotValidEmailAddress does not treat as an error.
		/// </summary>
		public RegistrationDetailsModel(SmsRegistration smsRegistration)
		{
			this.smsRegistration = smsRegistration;
			CountryCode = smsRegistration.InviteMobileNumberDialingCode;
			NationalNumber = smsRegistration.InviteMobileNumberPhoneNumber;
		}
		#endregion

		#region Fields
		EmailRegistration emailRegistration;
		SmsRegistration smsRegistration;

		string _emailAddress;
		string _countryCode;
		string _nationalNumber;

		string _selectedTitle;
		string _firstNames;
		string _lastName;
		string _jobTitle;
		string _speciality;
		#endregion

		#region Bound properties
		public string EmailAddress
		{
			get
			{
				return _emailAddress;
			}
			set
			{
				_emailAddress = value;
				OnPropertyChanged("EmailAddress");
				OnPropertyChanged(nameof(IsValid));
				OnPropertyChanged(nameof(IsNotValidEmailAddress));
			}
		}

        public string CountryCode
        {
            get => _countryCode;
            set
            {
                _countryCode = value;
                OnPropertyChanged(nameof(CountryCode));
                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged(nameof(IsNotValidPhoneNumber));
            }
        }

        public string NationalNumber
        {
            get => _nationalNumber;
            set
            {
                _nationalNumber = value;
                OnPropertyChanged("NationalNumber");
                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged(nameof(IsNotValidPhoneNumber));
            }
        }

        public string SelectedTitle
        {
            get => _selectedTitle;
            set
            {
                _selectedTitle = value;
                OnPropertyChanged(nameof(SelectedTitle));
                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged(nameof(IsNotValidTitle));
            }
        }

        public string FirstNames
        {
            get => _firstNames;
            set
            {
                _firstNames = value;
                OnPropertyChanged(nameof(FirstNames));
                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged(nameof(IsNotValidFirstNames));
            }
        }

        public string LastName
        {
            get => _lastName;
            set
            {
                _lastName = value;
                OnPropertyChanged(nameof(LastName));
                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged(nameof(IsNotValidLastName));
            }
        }

        public string JobTitle
        {
            get => _jobTitle;
            set
            {
                _jobTitle = value;
                OnPropertyChanged(nameof(JobTitle));
                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged(nameof(IsNotValidJobTitle));
            }
        }

		
		/// <summary>
		/// Unlike the other setters, this one raises no IsNotValid flag, and IsValid does not check
		/// Speciality.
		/// </summary>
		public string Speciality
		{
			get
			{
				return _speciality;
			}
			set
			{
				_speciality = value;
				OnPropertyChanged(nameof(Speciality));
				OnPropertyChanged(nameof(IsValid));
			}
		}

		#endregion

		#region Bound Only Properties
		/// <summary>
		/// An empty or null address is not flagged, so an error shows only after typing.
		/// IsValidEmailAddress, by contrast, returns false for empty.
		/// </summary>
		public bool IsNotValidEmailAddress
		{
			get
            {
				if (String.IsNullOrEmpty(EmailAddress))
					return false;

				return IsValidEmailAddress == false;
			}
		}

		public bool IsValidEmailAddress
		{
			get
            {
				if (!String.IsNullOrEmpty(EmailAddress))
				{
					return new RegexValidationUtilities().IsValidEmail(EmailAddress);

				}
				return false;
			}
		}

		public bool IsNotValidPhoneNumber
        {
			get
            {
				// Only an empty string counts as no input. When NationalNumber is null, this check
				// is skipped and the number goes on to IsValidPhoneNumber, which reports it
				// invalid.
				if (NationalNumber?.Length == 0)
					return false;

				return IsValidPhoneNumber == false;
			}
        }

		public bool IsValidPhoneNumber
        {
			get
            {
				// A number of three characters or fewer, or one without a dialing code, is
				// rejected without calling the validator.
				if (!String.IsNullOrEmpty(NationalNumber) && !String.IsNullOrEmpty(CountryCode) && NationalNumber.Length>3)
				{
					try
					{
						// Blocks on the asynchronous validator through Result. Any exception,
						// including an AggregateException wrapping a validator failure, is written
						// to the console and counts as invalid.
						var validation = Mobile.Mothership.Infrastructure.Validation.MobileNumberValidation.Validate(CountryCode, NationalNumber).Result;
						return (validation == Mobile.Mothership.Infrastructure.Validation.ValidationResult.Results.Valid);
					}
                    catch(Exception e)
                    {
						Console.WriteLine("Error on phone number "+e.Message);
                    }
					return false;
				}
				else
				{
					return false;
				}
			}
		}

		
		public bool IsNotValidFirstNames
		{
			get
			{
				if (String.IsNullOrEmpty(_firstNames))
					return true;

				return false;
			}
		}

		public bool IsNotValidLastName
		{
			get
			{
				if (String.IsNullOrEmpty(_lastName))
					return true;

				return false;
			}
		}

		public bool IsNotValidJobTitle
		{
			get
			{
				if (String.IsNullOrEmpty(JobTitle))
					return true;

				return false;
			}
		}


		public bool IsNotValidTitle
		{
			get
			{
				if (String.IsNullOrEmpty(SelectedTitle))
					return true;

				return false;
			}
		}

		#endregion

		#region Commands & properties that matter
		public bool IsValid
		{
			get
            {
                #region NOT VALID
                // Checks return on the first failure, so the phone validator runs only after the
                // email check has passed.
                if (IsNotValidEmailAddress)
					return false;

                if (IsNotValidPhoneNumber)
					return false;

                if (IsNotValidFirstNames)
					return false;

                if (IsNotValidLastName)
					return false;

                if (IsNotValidTitle)
					return false;

                if (IsNotValidJobTitle)
					return false;

                #endregion

                #region will always be non null, but just for code safety...

				// Uses the email invite's code. It falls back to the SMS invite's code only when
				// the email registration is null or its code is null.
				var inviteCode = emailRegistration?.InviteCode ?? smsRegistration?.InviteCode;

				if (inviteCode.IsNullOrEmpty())
					return false;
				#endregion

				return true;
			}
		}

		/// <summary>
		/// Fixed texts shown beside the matching field when its IsNotValid flag is true.
		/// </summary>
		public string EmailAddressValidationText
        {
			get
            {
				return "Invalid Email Address";
            }
        }

		public string PhoneNumberValidationText
		{
			get
			{
				return "Invalid Phone Number";
			}
		}

		public string FirstNamesValidationText
		{
			get
			{
				return "Invalid First Name(s)";
			}
		}

		public string LastNameValidationText
		{
			get
			{
				return "Invalid Last Name";
			}
		}

		public string JobTitleValidationText
		{
			get
			{
				return "Invalid Job Title";
			}
		}
		#endregion
	}
}
