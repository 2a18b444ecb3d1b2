using System;
using System.Globalization;
using System.IO;
using System.Windows;

namespace GaltaRia
{
    /// <summary>
    /// The UI texts: Language/&lt;culture&gt;.xaml for the current UI culture, English when there is
    /// no file for it.
    /// </summary>
    class Alririo_Multi_Language
    {
        private const string LANGUAGE_FOLDER = "pack://application:,,,/BrinoZo;component/Language/";
        private const string DEFAULT_LANGUAGE = "en-US";

        public static ResourceDictionary Get_Language_Table()
        {
            ResourceDictionary Language_Table = new ResourceDictionary();
            try
            {
                Language_Table.Source = new Uri(LANGUAGE_FOLDER + CultureInfo.CurrentUICulture.Name + ".xaml");
            }
            catch (IOException)
            {
                Language_Table.Source = new Uri(LANGUAGE_FOLDER + DEFAULT_LANGUAGE + ".xaml");
            }
            return Language_Table;
        }
    }
}
