using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Lanveria.Mobile.Mothership.Infrastructure.Channels;

namespace Lanveria.Mobile.Infrastructure.PatientCase
{
    /// <summary>
    /// The HL7 (v2) text a patient case stores. Segments are separated by carriage returns (line
    /// feeds are accepted too), fields by '|' and components by '^'. The fields read here are:
    /// PID-5 name (last^first^^^title), PID-7 date of birth, PID-8 gender, PID-11 address
    /// (line 1^line 2^city), PID-13 phone (number^^^email), PID-15 language, PID-16 marital status,
    /// PID-22 ethnicity; NK1-2 next of kin name (last^first), NK1-3 relationship, NK1-4 address,
    /// NK1-5 phone (number^^^email); PV1-44/PV1-45 length of stay start and end; DG1-3 ICD-10
    /// code; IN1-2 plan, IN1-4 funder name, IN1-14 authorisation reference, IN1-16 main member
    /// name, IN1-17 dependant code, IN1-36 funder (membership) number, IN1-49 main member ID
    /// number. Segments and fields it does not know are kept as they are when the text is built
    /// again.
    /// </summary>
    public class PatientCaseHL7Data : PlatformPatientCaseHL7Data
    {
        private const string DateFormat = "yyyyMMdd";

        private readonly List<List<string>> _segments = new List<List<string>>();

        public PatientCaseHL7Data()
        {
        }

        public PatientCaseHL7Data(string hl7Data)
        {
            SetData(hl7Data);
        }

        /// <summary>
        /// Replaces the held segments with those of the given text. Empty text leaves nothing held
        /// and gives false.
        /// </summary>
        public bool SetData(string rawdata)
        {
            _segments.Clear();
            if (string.IsNullOrWhiteSpace(rawdata))
            {
                return false;
            }

            foreach (var line in rawdata.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                _segments.Add(line.Split('|').ToList());
            }
            return _segments.Count > 0;
        }

        public override string ToString()
        {
            return string.Join("\r", _segments.Select(segment => string.Join("|", segment)));
        }

        public string LastName => Get("PID", 5, 1);
        public string FirstName => Get("PID", 5, 2);
        public string Title => Get("PID", 5, 5);
        public string DOB => Get("PID", 7, 1);
        public string Gender => Get("PID", 8, 1);
        public string AddressLine1 => Get("PID", 11, 1);
        public string AddressLine2 => Get("PID", 11, 2);
        public string AddressCity => Get("PID", 11, 3);
        public string PhoneNumber => Get("PID", 13, 1);
        public string EmailAddress => Get("PID", 13, 4);
        public string Language => Get("PID", 15, 1);
        public string MaritalStatus => Get("PID", 16, 1);
        public string Ethnicity => Get("PID", 22, 1);

        public string ContactLastName => Get("NK1", 2, 1);
        public string ContactFirstName => Get("NK1", 2, 2);
        public string ContactRelationship => Get("NK1", 3, 1);
        public string ContactAddressLine1 => Get("NK1", 4, 1);
        public string ContactAddressLine2 => Get("NK1", 4, 2);
        public string ContactAddressCity => Get("NK1", 4, 3);
        public string ContactPhoneNumber => Get("NK1", 5, 1);
        public string ContactEmailAddress => Get("NK1", 5, 4);

        public DateTime LengthfStayStartDateDate => GetDate("PV1", 44);
        public DateTime LengthfStayEndDateDate => GetDate("PV1", 45);

        public string ICD10Code => Get("DG1", 3, 1);

        public string FunderPlan => Get("IN1", 2, 1);
        public string FunderName => Get("IN1", 4, 1);
        public string AuthReference => Get("IN1", 14, 1);
        public string MainMemberName => Get("IN1", 16, 1);
        public string DependantCode => Get("IN1", 17, 1);
        public string FunderNumber => Get("IN1", 36, 1);
        public string MainMemberIDNumber => Get("IN1", 49, 1);

        /// <summary>
        /// Writes the patient's own details into the PID segment, adding the segment when the text
        /// has none; the other segments are left as they are.
        /// </summary>
        public void UpdatePatientDetails(string lastName, string firstName, string title, string dateOfBirth,
            string gender, string maritalStatus, string ethnicity, string language, string phoneNumber,
            string emailAddress, string addressLine1, string addressLine2, string addressCity)
        {
            Set("PID", 5, 1, lastName);
            Set("PID", 5, 2, firstName);
            Set("PID", 5, 5, title);
            Set("PID", 7, 1, dateOfBirth);
            Set("PID", 8, 1, gender);
            Set("PID", 11, 1, addressLine1);
            Set("PID", 11, 2, addressLine2);
            Set("PID", 11, 3, addressCity);
            Set("PID", 13, 1, phoneNumber);
            Set("PID", 13, 4, emailAddress);
            Set("PID", 15, 1, language);
            Set("PID", 16, 1, maritalStatus);
            Set("PID", 22, 1, ethnicity);
        }

        private List<string> FindSegment(string name)
        {
            return _segments.FirstOrDefault(segment => segment[0] == name);
        }

        /// <summary>
        /// A missing segment, field or component reads as an empty string.
        /// </summary>
        private string Get(string segmentName, int field, int component)
        {
            var segment = FindSegment(segmentName);
            if (segment == null || field >= segment.Count)
            {
                return string.Empty;
            }
            var components = segment[field].Split('^');
            return component <= components.Length ? components[component - 1] : string.Empty;
        }

        /// <summary>
        /// The date part (yyyyMMdd) of an HL7 date or date-time; a missing or unreadable value
        /// reads as DateTime.MinValue.
        /// </summary>
        private DateTime GetDate(string segmentName, int field)
        {
            var value = Get(segmentName, field, 1);
            if (value.Length >= DateFormat.Length &&
                DateTime.TryParseExact(value.Substring(0, DateFormat.Length), DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
            {
                return date;
            }
            return DateTime.MinValue;
        }

        private void Set(string segmentName, int field, int component, string value)
        {
            var segment = FindSegment(segmentName);
            if (segment == null)
            {
                segment = new List<string> { segmentName };
                _segments.Add(segment);
            }
            while (segment.Count <= field)
            {
                segment.Add(string.Empty);
            }
            var components = segment[field].Split('^').ToList();
            while (components.Count < component)
            {
                components.Add(string.Empty);
            }
            components[component - 1] = value ?? string.Empty;
            segment[field] = string.Join("^", components).TrimEnd('^');
        }

        /// <summary>
        /// Writes the next of kin into the NK1 segment, adding the segment when the text has none.
        /// </summary>
        public void UpdateNextOfKinDetails(string lastName, string firstName, string relationship, string phoneNumber,
            string emailAddress, string addressLine1, string addressLine2, string addressCity)
        {
            Set("NK1", 2, 1, lastName);
            Set("NK1", 2, 2, firstName);
            Set("NK1", 3, 1, relationship);
            Set("NK1", 4, 1, addressLine1);
            Set("NK1", 4, 2, addressLine2);
            Set("NK1", 4, 3, addressCity);
            Set("NK1", 5, 1, phoneNumber);
            Set("NK1", 5, 4, emailAddress);
        }

        /// <summary>
        /// Writes the funder (IN1), the ICD-10 code (DG1) and the length of stay (PV1); a date of
        /// DateTime.MinValue is written as empty.
        /// </summary>
        public void UpdateFunderDetails(string funderName, string funderPlan, string funderNumber, string mainMemberName,
            string mainMemberIDNumber, string dependantCode, string icd10Code, string authReference,
            DateTime lengthOfStayStartDate, DateTime lengthOfStayEndDate)
        {
            Set("IN1", 2, 1, funderPlan);
            Set("IN1", 4, 1, funderName);
            Set("IN1", 14, 1, authReference);
            Set("IN1", 16, 1, mainMemberName);
            Set("IN1", 17, 1, dependantCode);
            Set("IN1", 36, 1, funderNumber);
            Set("IN1", 49, 1, mainMemberIDNumber);
            Set("DG1", 3, 1, icd10Code);
            Set("PV1", 44, 1, lengthOfStayStartDate == DateTime.MinValue ? string.Empty : lengthOfStayStartDate.ToString(DateFormat, CultureInfo.InvariantCulture));
            Set("PV1", 45, 1, lengthOfStayEndDate == DateTime.MinValue ? string.Empty : lengthOfStayEndDate.ToString(DateFormat, CultureInfo.InvariantCulture));
        }
    }
}
