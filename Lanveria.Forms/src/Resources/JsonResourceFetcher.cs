/*
 * Loads lists of display strings from JSON files embedded in the assembly and keeps each list in
 * its own static field after the first load. Each getter checks its field and, when the field is
 * null or empty, calls GetJsonData. GetJsonData looks up a resource key in the AppResource string
 * table for the current culture to get a file name, opens that embedded file and reads its Names
 * array. GetSpecialities maps three exact job titles to their own lists and returns a one-item
 * placeholder list for any other title.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using Newtonsoft.Json;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using System.Globalization;
using Newtonsoft.Json.Linq;
using Lanveria.Forms.Resources.Localization;

namespace Lanveria.Forms.Resources
{
    public static class JsonResourceFetcher
    {
        /// <summary>
        /// Filled lazily by the getters below. An empty list counts as not loaded and is fetched
        /// again on the next call, but a failed load returns a one-item list holding "Error", which
        /// is not empty and so is kept.
        /// </summary>
        private static List<string> titles;
        private static List<string> jobtitles;
        private static List<string> alliedHealthProfessionals;
        private static List<string> healthCarePractitioners;
        private static List<string> healthCareWorkers;

        /// <summary>
        /// Gets titles from Title json file.
        /// </summary>
        public static List<string> GetTitles()
        {
            if (titles.IsNullOrEmpty()) titles = GetJsonData("Title_Json_File");
            return titles;
        }

        /// <summary>
        /// Gets titles from Job Title json file.
        /// </summary>
        public static List<string> GetJobTitles()
        {
            if (jobtitles.IsNullOrEmpty()) jobtitles = GetJsonData("Job_Title_Json_File");

            return jobtitles;
        }

        /// <summary>
        /// Gets the specific specialities list for Job titles that have them.
        /// </summary>
        public static List<string> GetSpecialities(string jobTitle)
        {
            // Matching is exact, case-sensitive string equality, so any other spelling, and null,
            // falls through to the placeholder list.
            if (jobTitle == "Healthcare Practitioner") return GetHealthcarePractitioners();
            if (jobTitle == "Healthcare Worker") return GetHealthcareWorkers();
            if (jobTitle == "Allied Health Professional") return GetAlliedHealthProfessionals();
            return new List<string>
            {
                "Please select a title"
            };
        }

        private static List<string> GetAlliedHealthProfessionals()
        {
            if (alliedHealthProfessionals.IsNullOrEmpty())
                alliedHealthProfessionals = GetJsonData("Allied_Health_Professionals_File");

            return alliedHealthProfessionals;
        }

        private static List<string> GetHealthcarePractitioners()
        {
            if(healthCarePractitioners.IsNullOrEmpty()) healthCarePractitioners = GetJsonData("Healthcare_Practitioners_File");
            
            return healthCarePractitioners;
        }

        private static List<string> GetHealthcareWorkers()
        {
            if (healthCareWorkers.IsNullOrEmpty()) healthCareWorkers = GetJsonData("Healthcare_Workers_File");
            return healthCareWorkers;
        }

        /// <summary>
        /// Returns a new list of the file's Names, or a one-item list holding "Error" if any step
        /// throws, so callers never get null.
        /// </summary>
        private static List<string> GetJsonData(string fileName)
        {
            var titleList = new List<string>();
            
            try
            {
                var assembly = typeof(Forms.Resources.JsonResourceFetcher).GetTypeInfo().Assembly;
                var resourceName = new ResourceManager("Lanveria.Forms.Resources.Localization.AppResource", assembly);
                // The key names a string resource whose value is the embedded file's name,
                // resolved for the current culture by the ResourceManager.
                var _fileName = resourceName.GetString(fileName, CultureInfo.CurrentCulture);

                // Manifest resource names are the assembly name, then ".Resources.", then the file
                // name. If no resource matches, the stream is null and the StreamReader
                // constructor throws, which the catch below handles.
                using (var reader = new StreamReader(assembly.GetManifestResourceStream(assembly.GetName().Name + ".Resources." + _fileName)))
                {
                    var category = JsonConvert.DeserializeObject<JsonData>(reader.ReadToEnd());
                    // A JSON object without a Names array leaves Names null, and ToList then
                    // throws, so that case also ends in the catch.
                    titleList = category.Names.ToList();
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                titleList.Add("Error");
            }

            return titleList;
        }
    }
    /// <summary>
    /// Shape of each JSON file: for example {"Names":["A","B"]} becomes a two-item list.
    /// </summary>
    public class JsonData
    {
        [JsonProperty("Names")]
        public string[] Names { get; set; }
    }
}
