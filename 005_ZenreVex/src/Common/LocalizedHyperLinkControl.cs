/*
 * A hyperlink holding one URL per language. On click it starts a process for UrlRu when the
 * configured interface language is Русский, and for UrlEn in every other language.
 */
using System.Windows;
using System.Windows.Documents;
using System.Diagnostics;
using ZenreVex.Config;

namespace ZenreVex.Common
{
    public class LocalizedHyperLinkControl: Hyperlink
    {
        public static readonly DependencyProperty UrlRuProperty = 
            DependencyProperty.Register("UrlRu", typeof(string), typeof(LocalizedHyperLinkControl));

        public static readonly DependencyProperty UrlEnProperty =
            DependencyProperty.Register("UrlEn", typeof(string), typeof(LocalizedHyperLinkControl));

        public string UrlRu {
            get { return (string)GetValue(UrlRuProperty); }
            set { SetValue(UrlRuProperty, value); }
        }

        public string UrlEn
        {
            get { return (string)GetValue(UrlEnProperty); }
            set { SetValue(UrlEnProperty, value); }
        }

        /// <summary>
        /// Opens the URL matching the current interface language
        /// </summary>
        protected override void OnClick() {
            string url;
            if (ConfigLanguage.I.Language == Languages.Русский)
                url = UrlRu;
            else
                url = UrlEn;

            // When the URL for the current language is unset, the click does nothing, even if the
            // other language's URL is set.
            if (url != null) {
                Process.Start(url);
            }

        }
    }


}
