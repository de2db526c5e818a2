/*
 * Maps the current user's Windows region setting to one of three area codes. Both methods read the
 * Name value under Control Panel\International\Geo in HKEY_CURRENT_USER through RegUtil and
 * lowercase it. GetArea then checks that code against two public lists, while GetCountryAreaCode
 * returns the code itself.
 */
using System.Collections.Generic;

namespace Installer.NET
{
    internal static class GlobalUtil
    {
        //American countries
        public static List<string> AmericanCountriesList = new List<string>()
        {
            "us",
            // North America
            "ca",
            // Australasia
            "au",
            "nz",
             // Arabia
            "ae",
            "om",
            "ye",
            "sa",
            "kw",
            "bh",
            "qa",
            "iq",
            "jo",
            "lb",
            // Africa
            "eg",
            "ly",
            "tn",
            "dz",
            "ma",
            "mr",
        };

        //European countries
        public static List<string> EuropeanCountriesList = new List<string>()
        {
            // Europe 
            "de",
            "hu",
            "at",
            "ch",
            "lu",
            "fr",
            "be",
            "pt",
            //Brazil
            "br",
            //UK
            "gb",
            //Other
            "nl",
            "se",
            "dk",
            "no",
            "ie",
            "fi",
            //Spain and Latin America
            "es",
            "ar",
            "mx",
            "co",
            "uy",
            "py",
            "bo",
            "ec",
            "pe",
            "ve",
            "gt",
            "cl",
            "pa",
            //Poland
            "pl",
            //Italy
            "it",
            // Turkey
            "tr",
            // Pacific in France
            "nc",
            // Cyprus
            "cy",
            // Greece
            "gr",
            //Macedonia
            "mk",
            // Romania
            "ro",
            // Russia
            "ru",
            // Belarus
            "by",
            // Ukraine
            "ua",
            // Moldova
            "md",
            // Kazakhstan
            "kz",
            // Kyrgyzstan
            "kg",
            // Tajikistan
            "tj",
            // Uzbekistan
            "uz",
            // Turkmenistan
            "tm",
            // Azerbaijan
            "az",
            // Armenia
            "am"
        };
        /// <summary>
        /// A registry value of "FR" is lowercased to "fr", found in the European list and gives
        /// "eu", while "JP" is in neither list and gives "hk". RegUtil returns "" rather than null
        /// when the value is missing, so ToLower cannot throw and the result falls through to "hk".
        /// </summary>
        public static string GetArea()
        {
            var geoName = RegUtil.GetRegistData(Microsoft.Win32.Registry.CurrentUser, @"Control Panel\International\Geo", "Name").ToLower();

            // The first list is checked first, so a code placed in both lists yields "us".
            if (AmericanCountriesList.Contains(geoName))
                return "us";
            else if(EuropeanCountriesList.Contains(geoName))
                return "eu";
            return "hk";
        }

        public static string GetCountryAreaCode()
        {
            return RegUtil.GetRegistData(Microsoft.Win32.Registry.CurrentUser, @"Control Panel\International\Geo", "Name").ToLower();
        }
    }
}
