/*
 * Holds the funding and authorisation details of a patient case for data binding, filled from a
 * patient group channel. The constructor and later calls to SetChannel create or refresh the owned
 * PatientCaseModel from the same channel. They then parse the channel's HL7 data and copy the
 * funder, member, diagnosis-code and stay-date values into the bound properties, and each setter
 * raises its own change notification. The two stay dates use DateTime.MinValue as an unset marker,
 * which the display strings, LengthOfStay and IsValid all read.
 */
using System;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Contracts;
using Lanveria.Mobile.Infrastructure;
using Lanveria.Mobile.Infrastructure.PatientCase;
using Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup;
using Xamarin.Essentials;

namespace Lanveria.Forms.Models.PatientCase
{
    public class PatientCaseFunderModel : BaseModel
    {
        private string _funderName;
        private string _funderPlan;
        private string _funderNumber;
        private string _primaryMemberFullName;
        private string _primaryMemberIdentifier;
        private string _dependantPlanNumber;
        private string _iCD10Code;
        private string _authorisationNumber;
        private DateTime _startDate;
        private DateTime _endDate;
        private bool _isEdit;

        public PatientCaseFunderModel(PatientGroupChannel channel)
        {
            SetChannel(channel);
        }

        /// <summary>
        /// Created on the first SetChannel call, which the constructor makes. Later calls hand the
        /// new channel to this same instance instead of replacing it.
        /// </summary>
        public PatientCaseModel PatientCase { get; set; }

        public string FunderName
        {
            get => _funderName;
            set
            {
                _funderName = value;
                OnPropertyChanged(nameof(FunderName));
            }
        }

        public string FunderPlan
        {
            get => _funderPlan;
            set
            {
                _funderPlan = value;
                OnPropertyChanged(nameof(FunderPlan));
            }
        }

        public string FunderNumber
        {
            get => _funderNumber;
            set
            {
                _funderNumber = value;
                OnPropertyChanged(nameof(FunderNumber));
            }
        }

        public string PrimaryMemberFullName
        {
            get => _primaryMemberFullName;
            set
            {
                _primaryMemberFullName = value;
                OnPropertyChanged(nameof(PrimaryMemberFullName));
            }
        }

        public string PrimaryMemberIdentifier
        {
            get => _primaryMemberIdentifier;
            set
            {
                _primaryMemberIdentifier = value;
                OnPropertyChanged(nameof(PrimaryMemberIdentifier));
            }
        }

        public string DependantPlanNumber
        {
            get => _dependantPlanNumber;
            set
            {
                _dependantPlanNumber = value;
                OnPropertyChanged(nameof(DependantPlanNumber));
            }
        }

        public string ICD10Code
        {
            get => _iCD10Code;
            set
            {
                _iCD10Code = value;
                OnPropertyChanged(nameof(ICD10Code));
            }
        }

        public string AuthorisationNumber
        {
            get => _authorisationNumber;
            set
            {
                _authorisationNumber = value;
                OnPropertyChanged(nameof(AuthorisationNumber));
            }
        }

        /// <summary>
        /// Also raises notifications for DisplayStartDate and LengthOfStay. Both are computed from
        /// this value and have no setter that could announce a change themselves.
        /// </summary>
        public DateTime StartDate
        {
            get => _startDate;
            set
            {
                _startDate = value;
                OnPropertyChanged(nameof(StartDate));
                OnPropertyChanged(nameof(DisplayStartDate));

                OnPropertyChanged(nameof(LengthOfStay));
            }
        }

        /// <summary>
        /// DateTime.MinValue, the default of an unassigned DateTime, shows as the unset text. Any
        /// other date is formatted year first, with a zero-padded month and day.
        /// </summary>
        public string DisplayStartDate
        {
            get
            {
                if (StartDate == DateTime.MinValue)
                {
                    return $"Not set ";
                }

                return StartDate.ToString("yyyy/MM/dd");
            }
        }

        /// <summary>
        /// Mirrors StartDate: it notifies its display form and LengthOfStay as well as itself.
        /// </summary>
        public DateTime EndDate
        {
            get => _endDate;
            set
            {
                _endDate = value;
                OnPropertyChanged(nameof(EndDate));
                OnPropertyChanged(nameof(DisplayEndDate));

                OnPropertyChanged(nameof(LengthOfStay));
            }
        }

        public string DisplayEndDate
        {
            get
            {
                if (EndDate == DateTime.MinValue)
                {
                    return " Not set";
                }
                return EndDate.ToString("yyyy/MM/dd");
            }
        }

        /// <summary>
        /// Counts the stay inclusively from both dates and returns an empty string while either
        /// date is still MinValue.
        /// </summary>
        public string LengthOfStay
        {
            get
            {
                if (StartDate.IsNull() || StartDate == DateTime.MinValue || EndDate.IsNull() || EndDate == DateTime.MinValue)
                {
                    return string.Empty;
                }

                // The subtraction keeps the time of day, and TimeSpan.Days keeps only whole days,
                // so a span of 1 day 20 hours yields 1.
                var timeSpan = EndDate - StartDate;

                // Adds one so that both the first and last day count. Start and end on the same
                // day give 0 + 1 = 1, shown as "(1 day)". Dates two days apart give 2 + 1 = 3,
                // shown as "(3 days)".
                var numberOfDays = timeSpan.Days + 1;

                if (numberOfDays > 1)
                {
                    return $"({numberOfDays} days)";
                }

                return $"({numberOfDays} day)";
            }
        }

        public bool IsEdit
        {
            get => _isEdit;
            set
            {
                _isEdit = value;
                OnPropertyChanged(nameof(IsEdit));
            }
        }

        /// <summary>
        /// Outside edit mode this is always true. In edit mode, both dates unset passes, because
        /// MinValue &gt; MinValue is false. Exactly one date set fails. Both dates set passes only
        /// when the start is not later than the end.
        /// </summary>
        public bool IsValid
        {
            get
            {
                if (!IsEdit)
                {
                    return true;
                }

                // Once one date has been specified both dates are obligatory
                if (_startDate != DateTime.MinValue && _endDate == DateTime.MinValue)
                {
                    return false;
                }

                if (_startDate == DateTime.MinValue && _endDate != DateTime.MinValue)
                {
                    return false;
                }

                // Start date must be earlier than or equal to end date
                if (_startDate > _endDate)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Creates PatientCase on the first call and otherwise passes the channel to the existing
        /// instance. It then copies the HL7-derived values into this model. The channel is
        /// dereferenced, so a null channel throws. The HL7 data is parsed here and again inside
        /// PatientCaseModel.SetChannel, each time from channel.HL7Data.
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

            var patientCaseHL7Data = new PatientCaseHL7Data(channel.HL7Data);

            if (patientCaseHL7Data != null)
            {
                // Assigns through the properties rather than the fields, so every copied value
                // raises its notification for bound views.
                FunderName = patientCaseHL7Data.FunderName;
                FunderNumber = patientCaseHL7Data.FunderNumber;
                FunderPlan = patientCaseHL7Data.FunderPlan;
                ICD10Code = patientCaseHL7Data.ICD10Code;
                AuthorisationNumber = patientCaseHL7Data.AuthReference;

                PrimaryMemberFullName = patientCaseHL7Data.MainMemberName;
                PrimaryMemberIdentifier = patientCaseHL7Data.MainMemberIDNumber;
                DependantPlanNumber = patientCaseHL7Data.DependantCode;
                // Each date assignment re-notifies LengthOfStay. The text only reflects both new
                // dates after the EndDate line has run.
                StartDate = patientCaseHL7Data.LengthfStayStartDateDate;
                EndDate = patientCaseHL7Data.LengthfStayEndDateDate;
            }
        }
    }
}
