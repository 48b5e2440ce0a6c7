/*
 * Holds a contact person's details for a patient case, for display and editing. SetChannel fills
 * them from the channel's HL7 data, either from the constructor or from a later call. Name and
 * phone checks apply only while IsEdit is true, and outside edit mode IsValid is always true.
 * Setters re-notify the derived name, phone and validity properties that read them, and the phone
 * is kept as a dialing code plus national number, which PhoneNumber joins.
 */
using System;
using Lanveria.Forms.Models.Shared;
using Lanveria.Mobile.Infrastructure.PatientCase;
using Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup;
using Lanveria.Mobile.Mothership.Infrastructure.Validation;

namespace Lanveria.Forms.Models.PatientCase
{
    public class PatientCaseNextOfKinModel : BaseModel
    {
        public PatientCaseNextOfKinModel()
        {
        }
        /// <summary>
        /// Builds the model and immediately copies the channel's contact data through SetChannel.
        /// </summary>
        public PatientCaseNextOfKinModel(PatientGroupChannel channel)
        {
            SetChannel(channel);
        }
        public PatientCaseModel PatientCase { get; set; }
        public string _firstName;
        public string FirstName
        {
            get => _firstName;
            set
            {
                _firstName = value;
                OnPropertyChanged(nameof(FirstName));
                OnPropertyChanged(nameof(FullName));
                OnPropertyChanged(nameof(NameValidationText));
                OnPropertyChanged(nameof(IsNotValidName));
                OnPropertyChanged(nameof(IsValid));
            }
        }
        public string _lastName;
        public string LastName
        {
            get => _lastName;
            set
            {
                _lastName = value;
                OnPropertyChanged(nameof(LastName));
                OnPropertyChanged(nameof(FullName));
                OnPropertyChanged(nameof(NameValidationText));
                OnPropertyChanged(nameof(IsNotValidName));
                OnPropertyChanged(nameof(IsValid));
            }
        }
        public string FullName
        {
            get
            {
                // Joins the non-empty parts with a space after the first name: "Ann" and "Lee"
                // give "Ann Lee", "Ann" alone gives "Ann " with a trailing space, and "Lee" alone
                // gives "Lee".
                string name = string.Empty;
                if (FirstName.IsNotNullOrEmpty())
                {
                    name = FirstName + " ";
                }
                if (LastName.IsNotNullOrEmpty())
                {
                    name = name + LastName;
                }
                return name;
            }
        }
        public string _relationship;
        public string Relationship
        {
            get => _relationship;
            set
            {
                _relationship = value;
                OnPropertyChanged(nameof(Relationship));
            }
        }
        public string PhoneNumber => $"+{CountryCode}{NationalNumber}";
        public string _countryCode;
        public string CountryCode
        {
            get => _countryCode;
            set
            {
                _countryCode = value;
                OnPropertyChanged(nameof(CountryCode));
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
                OnPropertyChanged(nameof(NationalNumber));
                OnPropertyChanged(nameof(IsNotValidPhoneNumber));
                OnPropertyChanged(nameof(IsNotValidName));
                OnPropertyChanged(nameof(IsValid));
            }
        }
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
        public string NameValidationText
        {
            get
            {
                // The checks run in order, so when both names are missing only the combined
                // message is returned; the text is computed regardless of IsEdit.
                if (FullName.IsNullOrEmpty())
                {
                    return "Name is required.";
                }
                if (FirstName.IsNullOrEmpty())
                {
                    return "First name is required.";
                }
                if (LastName.IsNullOrEmpty())
                {
                    return "Last name is required.";
                }
                return string.Empty;
            }
        }
        public bool IsNotValidName
        {
            get
            {
                // A missing first or last name is flagged only in edit mode and only once a
                // national number has been entered, so a contact with no number may leave the name
                // blank. For this reason the NationalNumber setter also notifies this property.
                if (IsEdit && NationalNumber.IsNotNullOrEmpty())
                {
                    if (FirstName.IsNullOrEmpty() || LastName.IsNullOrEmpty())
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        private bool _isEdit;
        public bool IsEdit
        {
            get => _isEdit;
            set
            {
                _isEdit = value;
                OnPropertyChanged(nameof(IsEdit));
                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged(nameof(IsNotValidName));
                OnPropertyChanged(nameof(IsNotValidPhoneNumber));
            }
        }
        public string PhoneNumberValidationText => "Invalid Phone Number";
        public bool IsNotValidPhoneNumber
        {
            get
            {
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
                // A blank dialing code or national number counts as valid, so leaving the phone
                // empty passes, and there is no minimum-length check here. When both parts are
                // present, MobileNumberValidation decides, and any exception it throws is written
                // to the console and counts as invalid.
                if (!string.IsNullOrEmpty(NationalNumber) && !string.IsNullOrEmpty(CountryCode))
                {
                    try
                    {
                        ValidationResult validation = MobileNumberValidation.Validate(CountryCode, NationalNumber);
                        if (validation.Result == ValidationResult.Results.Success)
                        {
                            return true;
                        }
                        return false;
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("Error on phone number " + e.Message);
                        return false;
                    }
                }
                return true;
            }
        }
        public bool IsValid
        {
            get
            {
                // Outside edit mode the form is always valid; in edit mode both the name rule and
                // the phone rule must pass.
                if (!IsEdit)
                {
                    return true;
                }
                if (IsNotValidName)
                {
                    return false;
                }
                if (!IsValidPhoneNumber)
                {
                    return false;
                }
                return true;
            }
        }
        public void SetChannel(PatientGroupChannel channel)
        {
            // Updates the existing PatientCase in place and creates one only on the first call.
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
                // Assigning through the setters raises change notifications, so bound views
                // refresh as the data is copied.
                FirstName = hL7Data.ContactFirstName;
                LastName = hL7Data.ContactLastName;
                Relationship = hL7Data.ContactRelationship;
                // An empty contact number leaves the current CountryCode and NationalNumber
                // untouched.
                if (!string.IsNullOrEmpty(hL7Data.ContactPhoneNumber))
                {
                    try
                    {
                        char c = '+';
                        // A number starting with "+" is split into a dialing code and a national
                        // part, and both are set only when the national part is non-empty.
                        // CountryCode becomes null when no dialing code is found. Without "+",
                        // only NationalNumber is set and the existing CountryCode is kept.
                        if (hL7Data.ContactPhoneNumber[0] == c)
                        {
                            CountryDialingCode countryDialingCode = MobileNumberValidation.ExtractDialingCode(hL7Data.ContactPhoneNumber);
                            string phoneNumber = MobileNumberValidation.ExtractMobileNumber(hL7Data.ContactPhoneNumber);
                            if (!string.IsNullOrEmpty(phoneNumber))
                            {
                                CountryCode = countryDialingCode?.DialingCode;
                                NationalNumber = phoneNumber;
                            }
                        }
                        else
                        {
                            string phoneNumber2 = MobileNumberValidation.ExtractMobileNumber(hL7Data.ContactPhoneNumber);
                            NationalNumber = phoneNumber2;
                        }
                    }
                    catch (Exception ex)
                    {
                        // A parsing failure is logged with the raw number and does not stop the
                        // rest of the copy; any phone property set before the exception keeps its
                        // value.
                        Lanveria.Mobile.Mothership.Infrastructure.Logging.LogManager.Error("phoneNumber " + hL7Data.ContactPhoneNumber + " : " + ex.Message, ex);
                    }
                }
                // Email is copied whether or not the phone was parsed.
                Email = hL7Data.ContactEmailAddress;
                // Creates the address model only when none exists, so later calls overwrite its
                // lines instead of replacing the object.
                if (AddressModel == null)
                {
                    AddressModel = new AddressModel();
                }
                AddressModel.AddressLine1 = hL7Data.ContactAddressLine1;
                AddressModel.AddressLine2 = hL7Data.ContactAddressLine2;
                AddressModel.AddressCity = hL7Data.ContactAddressCity;
            }
        }
    }
}
