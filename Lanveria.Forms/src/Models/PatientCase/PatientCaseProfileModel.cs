/*
 * Holds a patient's profile fields, loaded from a channel's HL7 data, and checks the phone number
 * for an edit form. The constructor calls SetChannel, which creates or updates PatientCase and
 * then pushes demographics, phone, email and address through the setters. Phone checks build on
 * each other: IsValidPhoneNumber feeds IsNotValidPhoneNumber, which is gated by IsEdit and drives
 * PhoneNumberValidationText, while IsValid combines IsEdit with IsValidPhoneNumber. Each setter
 * raises the names of the properties derived from it, so bound labels refresh without being set
 * directly.
 */
using System;
using Lanveria.Forms.Models.Shared;
using Lanveria.Mobile.Infrastructure.PatientCase;
using Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup;
using Lanveria.Mobile.Mothership.Infrastructure.Validation;

namespace Lanveria.Forms.Models.PatientCase
{
    /// <summary>
    /// The patient's own profile from the channel's HL7 data. Only the phone number is validated,
    /// and only while IsEdit is true.
    /// </summary>
    public class PatientCaseProfileModel : BaseModel
    {
        /// <summary>
        /// Defaults to false, so a freshly loaded profile reports IsValid as true and shows no
        /// phone error until editing starts.
        /// </summary>
        private bool _isEdit;
        public bool IsEdit
        {
            get => _isEdit;
            set
            {
                _isEdit = value;
                OnPropertyChanged(nameof(IsEdit));
                // Turning edit mode on can make a stored number that fails validation show its
                // error at once, so every property that reads IsEdit is raised here.
                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged(nameof(PhoneNumberValidationText));
                OnPropertyChanged(nameof(IsNotValidPhoneNumber));
            }
        }
        /// <summary>
        /// Created by the first SetChannel call and then updated in place on later calls.
        /// </summary>
        public PatientCaseModel PatientCase { get; set; }
        public NameModel Name { get; set; }
        public string _dateOfBirth;
        public string DateOfBirth
        {
            get => _dateOfBirth;
            set
            {
                // Kept as the string taken from the HL7 data; no date parsing happens here.
                _dateOfBirth = value;
                OnPropertyChanged(nameof(DateOfBirth));
            }
        }
        public string _gender;
        public string Gender
        {
            get => _gender;
            set
            {
                _gender = value;
                OnPropertyChanged(nameof(Gender));
            }
        }
        public string _maritalStatus;
        public string MaritalStatus
        {
            get => _maritalStatus;
            set
            {
                _maritalStatus = value;
                OnPropertyChanged(nameof(MaritalStatus));
            }
        }
        public string _language;
        public string Language
        {
            get => _language;
            set
            {
                _language = value;
                OnPropertyChanged(nameof(Language));
            }
        }
        public string _ethnicity;
        public string Ethnicity
        {
            get => _ethnicity;
            set
            {
                _ethnicity = value;
                OnPropertyChanged(nameof(Ethnicity));
            }
        }
        /// <summary>
        /// Always prefixed with "+"; with no country code or number it is just "+".
        /// </summary>
        public string PhoneNumber => $"+{CountryCode}{NationalNumber}";
        public string _email;
        public string Email
        {
            get => _email;
            set
            {
                _email = value;
                OnPropertyChanged(nameof(Email));
            }
        }
        public AddressModel AddressModel { get; set; }
        /// <summary>
        /// SetChannel runs straight away and reads channel.HL7Data, so a null channel fails during
        /// construction.
        /// </summary>
        public PatientCaseProfileModel(PatientGroupChannel channel)
        {
            SetChannel(channel);
        }
        /// <summary>
        /// Same loading rules as the next-of-kin contact. PatientCase is reused when present, and
        /// values go through the setters so bindings refresh.
        /// </summary>
        public void SetChannel(PatientGroupChannel channel)
        {
            if (PatientCase == null)
            {
                PatientCase = new PatientCaseModel(channel);
            }
            else
            {
                PatientCase.SetChannel(channel);
            }

            PatientCaseHL7Data hL7Data = new PatientCaseHL7Data(channel.HL7Data);
            if (hL7Data != null)
            {
                // These five fields are assigned on every call, so a reload replaces earlier
                // values with whatever the new HL7 data holds.
                DateOfBirth = hL7Data.DOB;
                Gender = hL7Data.Gender;
                MaritalStatus = hL7Data.MaritalStatus;
                Language = hL7Data.Language;
                Ethnicity = hL7Data.Ethnicity;
                if (!string.IsNullOrEmpty(hL7Data.PhoneNumber))
                {
                    try
                    {
                        char c = '+';
                        // A leading "+" means the string carries its own dialing code. Both parts
                        // are applied only when a national part was extracted.
                        if (hL7Data.PhoneNumber[0] == c)
                        {
                            // Both extractions run before anything is assigned, so an exception
                            // from either one leaves both phone fields as they were.
                            CountryDialingCode countryDialingCode = MobileNumberValidation.ExtractDialingCode(hL7Data.PhoneNumber);
                            string phoneNumber = MobileNumberValidation.ExtractMobileNumber(hL7Data.PhoneNumber);
                            if (!string.IsNullOrEmpty(phoneNumber))
                            {
                                // If no dialing code was found, the null-conditional sets
                                // CountryCode to null while NationalNumber is still assigned.
                                CountryCode = countryDialingCode?.DialingCode;
                                NationalNumber = phoneNumber;
                            }
                        }
                        else
                        {
                            // Without a leading "+", the country code is left as it was.
                            string phoneNumber2 = MobileNumberValidation.ExtractMobileNumber(hL7Data.PhoneNumber);
                            // Unlike the "+" branch, this assigns the result even when extraction
                            // returns an empty string.
                            NationalNumber = phoneNumber2;
                        }
                    }
                    catch (Exception ex)
                    {
                        // On failure the phone fields keep their previous values, and loading
                        // carries on with email and address.
                        Lanveria.Mobile.Mothership.Infrastructure.Logging.LogManager.Error("phoneNumber " + hL7Data.PhoneNumber + " : " + ex.Message, ex);
                    }
                }
                Email = hL7Data.EmailAddress;
                // Created once and then updated in place, so views bound to the existing instance
                // see the new address lines.
                if (AddressModel == null)
                {
                    AddressModel = new AddressModel();
                }
                AddressModel.AddressLine1 = hL7Data.AddressLine1;
                AddressModel.AddressLine2 = hL7Data.AddressLine2;
                AddressModel.AddressCity = hL7Data.AddressCity;
            }
        }
        public string _countryCode;
        public string CountryCode
        {
            get => _countryCode;
            set
            {
                _countryCode = value;
                OnPropertyChanged(nameof(CountryCode));
                // PhoneNumber is computed from CountryCode, so its binding must be told about the
                // change too.
                OnPropertyChanged(nameof(PhoneNumber));
                OnPropertyChanged(nameof(PhoneNumberValidationText));
                OnPropertyChanged(nameof(IsValidPhoneNumber));
                OnPropertyChanged(nameof(IsNotValidPhoneNumber));
                OnPropertyChanged(nameof(IsValid));
            }
        }
        private string _nationalNumber;
        public string NationalNumber
        {
            get => _nationalNumber;
            set
            {
                _nationalNumber = value;
                // Raises the validation properties so the error label and form state follow each
                // keystroke.
                OnPropertyChanged(nameof(NationalNumber));
                OnPropertyChanged(nameof(PhoneNumberValidationText));
                OnPropertyChanged(nameof(IsNotValidPhoneNumber));
                OnPropertyChanged(nameof(IsValid));
            }
        }
        /// <summary>
        /// Empty unless IsNotValidPhoneNumber is true, so the message only appears in edit mode.
        /// </summary>
        public string PhoneNumberValidationText
        {
            get
            {
                // With IsEdit false this is always empty. With IsEdit true and a country code and
                // number that the validator rejects, it returns "Invalid Phone Number".
                if (IsNotValidPhoneNumber)
                {
                    return "Invalid Phone Number";
                }
                return string.Empty;
            }
        }
        public bool IsNotValidPhoneNumber
        {
            get
            {
                // Example: IsEdit true, CountryCode "44" and NationalNumber empty makes
                // IsValidPhoneNumber true, so this returns false and no error shows.
                if (IsEdit && !IsValidPhoneNumber)
                {
                    return true;
                }
                return false;
            }
        }
        public bool IsValidPhoneNumber
        {
            get
            {
                // A missing number or country code passes. The validator only runs on a complete
                // pair, and an exception from it counts as a failure.
                if (!string.IsNullOrEmpty(NationalNumber) && !string.IsNullOrEmpty(CountryCode))
                {
                    try
                    {
                        // Validate receives the code and national number separately; the combined
                        // PhoneNumber string is not used for validation.
                        ValidationResult validationResult = MobileNumberValidation.Validate(CountryCode, NationalNumber);
                        if (validationResult.Result == ValidationResult.Results.Success)
                        {
                            return true;
                        }
                        return false;
                    }
                    catch (Exception ex)
                    {
                        // The failure is written to the console rather than the application log
                        // used by SetChannel.
                        Console.WriteLine("Error on phone number " + ex.Message);
                        return false;
                    }
                }
                // Example: CountryCode "44" with no national number returns true here without
                // calling the validator, so partly entered numbers count as valid.
                return true;
            }
        }
        /// <summary>
        /// Outside edit mode this is always true, whatever number is stored.
        /// </summary>
        public bool IsValid
        {
            get
            {
                // Checked before the phone number, so the validator is never called while viewing.
                if (!IsEdit)
                {
                    return true;
                }
                // The phone number is the only check in edit mode; none of the other profile
                // fields affects IsValid.
                if (!IsValidPhoneNumber)
                {
                    return false;
                }
                return true;
            }
        }
    }
}
