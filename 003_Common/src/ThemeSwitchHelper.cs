/*
 * Changes theme parts at run time by swapping dictionaries inside the first merged dictionary of
 * the application's resources. Each switch builds paths from a colour or a light/dark choice, adds
 * the new dictionaries, then removes the old ones chosen by a test on their source string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Microsoft.Practices.Prism;

namespace Common
{
    //https://www.dotnetcurry.com/wpf/1180/change-theme-at-runtime-wpf
    public class ThemeSwitchHelper
    {

        public ResourceDictionary GetThemeDictionary()
            => Application.Current.Resources.MergedDictionaries[0];

        public void SwitchTheme(List<string> dicsToAdd, Func<string, bool> dicToRemoveFunc)
        {
            var themeDictionary = GetThemeDictionary();
            // The removal list is captured before adding, so new dictionaries that also pass the
            // test are kept, and the replaced keys stay defined throughout the swap.
            var dictionariesToRemove =
                        themeDictionary.MergedDictionaries.Where(x => dicToRemoveFunc(x.Source.OriginalString))
                        .ToList();
            themeDictionary.MergedDictionaries.AddRange(dicsToAdd.Select(x =>
                    new ResourceDictionary() { Source = new Uri(x, UriKind.RelativeOrAbsolute) }));
            foreach (var dictionaryToRemove in dictionariesToRemove)
            {
                themeDictionary.MergedDictionaries.Remove(dictionaryToRemove);
            }
        }

        public void SwitchPrimary(string primaryColor)
        {
            SwitchTheme(new List<string>
            {
                $@"Resources\Themes\Accents\{primaryColor}PrimaryTheme.xaml"
            },
                x => x.Contains("PrimaryTheme"));
        }

        public void SwitchAccent(string accentColor)
        {
            SwitchTheme(new List<string>
            {
                $@"Resources\Themes\Accents\{accentColor}AccentTheme.xaml"
            },
                                        x => x.Contains("AccentTheme"));
        }


        public void SwitchWorkflowTheme(bool isLight)
        {
            var toAdd = isLight ? "Light" : "Dark";
            var toRemove = isLight ? "Dark" : "Light";

            // With isLight true, the LightTheme.xaml pack URI is added and every dictionary whose
            // source contains both "Theme" and "Dark" is removed.
            SwitchTheme(new List<string>
            {
                $@"pack://application:,,,/ObteTia;component/Resources/Themes/{toAdd}Theme.xaml"
            }, x => x.Contains("Theme") && x.Contains(toRemove));
        }
    }
}
