/*
 * Drives the team room's profile form through text commands: "press" calls a script's handler with
 * a field name, "type" enters characters one at a time, "type!" presses a named key and "show"
 * prints the form. The tests check what each field's keyboard accepts, how a prefix that several
 * countries share opens a grid, and the country lookups themselves.
 */
using System.Collections.Generic;
using System.Linq;
using Modules;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The profile form's on-screen keyboard, the country grid and the country list.</summary>
    public class KeyboardTests : GameTest
    {
        [Fact]
        public void KeysKeepEachFieldsCharactersLengthAndCountries()
        {
            EditProfile();
            UISubMenuTeam team = Object.FindObjectOfType<UISubMenuTeam>();
            Text display = Field<Text>(Object.FindObjectOfType<Keyboard>(), "display");

            // Name: letters, digits and spaces up to 24; Cancel keeps the field as it was.
            Run("press UISubMenuTeam.OnInputCustom inputProfileEditName");
            // The symbols are refused, and " Ab1" is added to the name the profile already holds,
            // "player".
            Run("type -_.!@ Ab1");
            Assert.Equal("player Ab1", display.text);
            // "player Ab1" has 10 characters, so of these 26 letters only the 14 up to P fit under
            // the limit of 24.
            Run("type CDEFGHIJKLMNOPQRSTUVWXYZ");
            Assert.Equal("player Ab1CDEFGHIJKLMNOP", display.text);
            Run("type! backspace");
            Assert.Equal(23, display.text.Length);
            Run("type! cancel");
            Assert.Equal("player", Field<Text>(team, "inputProfileEditName").text);

            // Number: digits only, at most 2.
            Run("press UISubMenuTeam.OnInputCustom inputProfileEditNumber");
            // The field opens on "00", already two digits, so this 7 is refused.
            Run("type 7");
            Assert.Equal("00", display.text);
            Run("type! backspace");
            Run("type! backspace");
            // Two backspaces have emptied it; only 4, 2 and 7 are digits, and the 7 finds the
            // field full.
            Run("type a4-b27");
            Run("type! okay");
            Assert.Equal("42", Field<Text>(team, "inputProfileEditNumber").text);

            // Country: a key that leaves no country matching is refused; one match fills country and code.
            Run("press UISubMenuTeam.OnInputCustom inputProfileEditCountry");
            // J, a and p each still leave a country starting with the text; z would leave none.
            Run("type Japz");
            Assert.Equal("Jap", display.text);
            Run("type! okay");
            Assert.Equal("Japan", Field<Text>(team, "inputProfileEditCountry").text);
            Assert.Equal("JP", Field<Text>(team, "inputProfileEditCode").text);
            Assert.Contains("inputProfileEditCode: JP", Run("show"));

            // The edit's Cancel drops what the keyboard gave: the profile is as it was.
            Run("press UISubMenuTeam.OnClick buttonProfileEditCancel");
            Assert.Equal("00", Module.Profile.Data.PlayerNumber);
            Assert.Equal("--", Module.Profile.Data.PlayerCountryCode);
        }

        [Fact]
        public void SeveralCountriesOpenTheGridAndThePickFillsCountryAndCode()
        {
            EditProfile();
            Run("press UISubMenuTeam.OnInputCustom inputProfileEditCountry");
            // More than one country starts with "Mal", so okay opens the country grid rather than
            // filling the field.
            Run("type Mal");
            Run("type! okay");
            UISubMenuTeam team = Object.FindObjectOfType<UISubMenuTeam>();
            Button[] items = Field<UICanvasSwitcher>(team, "canvasSelectCountry").GetComponentInChildren<GridLayoutGroup>()
                .GetComponentsInChildren<Button>();
            List<string> names = items.Select(i => i.GetComponentInChildren<Text>().text).ToList();
            // The grid has one button per match, labelled by its child Text, in the order
            // ListStartsWithMatch gives.
            Assert.Equal(Object.FindObjectOfType<UIMenuMain>().IC.ListStartsWithMatch("Mal"), names);
            Assert.Contains("Malta", names);
            Assert.All(items, i => Assert.NotNull(i.GetComponent<Image>().sprite));
            Assert.Contains("CountryItemText: Malaysia", Run("show"));

            // Atlantis has no item in the grid, and the command answers with this message.
            Assert.Equal("no such field: Atlantis", Run("press UISubMenuTeam.OnSelectable Atlantis").Trim());
            Run("press UISubMenuTeam.OnSelectable Malta");
            string form = Run("show");
            Assert.Contains("inputProfileEditCountry: Malta", form);
            Assert.Contains("inputProfileEditCode: MT", form);
            Assert.DoesNotContain("CountryItemText", form);
        }

        [Fact]
        public void CountriesAreFoundByCodeNameAndPrefix()
        {
            InternationalCodes codes = new GameObject("Codes").AddComponent<InternationalCodes>();
            Assert.True(codes.IsCountryCode("MY"));
            Assert.False(codes.IsCountryCode("--"));
            Assert.Equal("Japan", codes.GetCountryName("JP"));
            // "--", the profile's starting code, is no country: its name is an empty string and
            // its flag null.
            Assert.Equal(string.Empty, codes.GetCountryName("--"));
            // Names are matched without regard to case.
            Assert.Equal("ID", codes.GetCountryCode("indonesia"));
            Assert.Equal(string.Empty, codes.GetCountryCode("Atlantis"));
            // FindStartsWithMatch gives 1 for "Indo" and 0 when nothing starts with the text,
            // where StringStartsWithMatch gives an empty string.
            Assert.Equal(1, codes.FindStartsWithMatch("Indo"));
            Assert.Equal("Indonesia", codes.StringStartsWithMatch("indo"));
            Assert.Equal(0, codes.FindStartsWithMatch("Xq"));
            Assert.Equal(string.Empty, codes.StringStartsWithMatch("Xq"));
            Assert.NotNull(codes.GetFlag("MY"));
            Assert.Null(codes.GetFlag("--"));
        }

        /// <summary>Signed in, from the start menu to the team room's profile form.</summary>
        void EditProfile()
        {
            RunUntil(() => Module.Profile.Data != null);
            Run("press UIMenuStart.OnClick _buttonStart");
            RunUntil(() => Engine.CurrentScene == "MenuMain", 60);
            Run("wait 1");
            Run("press UIMenuMain.OnClick buttonMainTeam");
            Run("press UISubMenuTeam.OnClick buttonTeamProfile");
        }
    }
}
