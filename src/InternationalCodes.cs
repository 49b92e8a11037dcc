using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Country names and two-letter codes, taken from .NET's region data (one entry per code, the
/// English name), sorted by name; flags are the sprites Resources "Flags/[code]". Names are
/// matched without case; codes exactly. Unknown names and codes give an empty string.
/// </summary>
public class InternationalCodes : MonoBehaviour
{
    // Built once: UIMenuMain adds a new component each time the main menu starts.
    private static List<string> names;
    private static Dictionary<string, string> nameOfCode;
    private static Dictionary<string, string> codeOfName;

    void Awake()
    {
        if (names == null)
        {
            BuildTable();
        }
    }

    public bool IsCountryCode(string code)
    {
        return nameOfCode.ContainsKey(code);
    }

    public string GetCountryName(string code)
    {
        string name;
        return nameOfCode.TryGetValue(code, out name) ? name : string.Empty;
    }

    public string GetCountryCode(string name)
    {
        string code;
        return codeOfName.TryGetValue(name, out code) ? code : string.Empty;
    }

    public Sprite GetFlag(string code)
    {
        return Resources.Load("Flags/" + code, typeof(Sprite)) as Sprite;
    }

    /// <summary>
    /// How many country names start with prefix.
    /// </summary>
    public int FindStartsWithMatch(string prefix)
    {
        return ListStartsWithMatch(prefix).Count;
    }

    /// <summary>
    /// The first country name (by name order) that starts with prefix, or an empty string.
    /// </summary>
    public string StringStartsWithMatch(string prefix)
    {
        List<string> matches = ListStartsWithMatch(prefix);
        return matches.Count > 0 ? matches[0] : string.Empty;
    }

    public List<string> ListStartsWithMatch(string prefix)
    {
        return names.FindAll(name => name.StartsWith(prefix, StringComparison.OrdinalIgnoreCase));
    }

    private static void BuildTable()
    {
        nameOfCode = new Dictionary<string, string>();
        foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
        {
            RegionInfo region = new RegionInfo(culture.Name);
            string code = region.TwoLetterISORegionName;
            if (code.Length == 2 && !nameOfCode.ContainsKey(code))
            {
                nameOfCode.Add(code, region.EnglishName);
            }
        }
        codeOfName = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        foreach (KeyValuePair<string, string> country in nameOfCode)
        {
            codeOfName[country.Value] = country.Key;
        }
        names = new List<string>(codeOfName.Keys);
        names.Sort(StringComparer.InvariantCulture);
    }
}
