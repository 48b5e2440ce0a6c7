/*
 * Holds a start date and an end date for a length-of-stay popup, seeded from a
 * PatientCaseFunderModel, and checks them through IsValid. Throughout, DateTime.MinValue is
 * treated as no date.
 */
namespace Lanveria.Forms.ViewModels.PatientCase.Popup
{
    using System;

    using Xamarin.Forms;

    using Lanveria.Forms.Models.PatientCase;
    using Lanveria.Forms.Services;

    public class LengthOfStayPopupViewModel : BaseViewModel
    {
        #region === ATTRIBUTES ===
        private DateTime _startDate;
        private DateTime _endDate;

        #endregion

        // ====================

        #region === PROPERTIES ===

        public DateTime StartDate
        {
            get => _startDate;
            set
            {
                _startDate = value;
                OnPropertyChanged(nameof(StartDate));
            }
        }

        public DateTime EndDate
        {
            get => _endDate;
            set
            {
                _endDate = value;
                OnPropertyChanged(nameof(EndDate));
            }
        }

        /// <summary>
        /// Each read checks the rules in order and shows a toast for the first rule broken, so
        /// reading this property also has a visible effect. When both dates are MinValue, every
        /// check passes and it returns true. A start one day after the end fails only the third
        /// check.
        /// </summary>
        public bool IsValid
        {
            get
            {
                if (_startDate != DateTime.MinValue && _endDate == DateTime.MinValue)
                {
                    BaseViewModel.ShowToast("End Date must contain a value");
                    return false;
                }
                else if (_startDate == DateTime.MinValue && _endDate != DateTime.MinValue)
                {
                    BaseViewModel.ShowToast("Start Date must contain a value");
                    return false;
                }
                else if (_startDate > _endDate)
                {
                    BaseViewModel.ShowToast("The End Date must be after the Start Date");
                    return false;
                }
                return true;
            }
        }

        #endregion

        #region === CONSTRUCTORS ===

        public LengthOfStayPopupViewModel(PatientCaseFunderModel patientCaseFunderModel)
        {
            // Empty model dates default to the current time. Because StartDate is set before
            // EndDate, two empty dates give an end no earlier than the start, so IsValid then
            // passes.
            if (patientCaseFunderModel.StartDate == DateTime.MinValue)
            {
                StartDate = DateTime.Now;
            }
            else
            {
                StartDate = patientCaseFunderModel.StartDate;
            }

            if (patientCaseFunderModel.EndDate == DateTime.MinValue)
            {
                EndDate = DateTime.Now;
            }
            else
            {
                EndDate = patientCaseFunderModel.EndDate;
            }
        }

        #endregion
    }
}
