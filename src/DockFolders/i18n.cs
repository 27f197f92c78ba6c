/*
 * Translates a form by its control names. TranslateForm loads the language resource and picks
 * right-to-left layout for Hebrew, Arabic or Farsi. It then walks the form, the items of each
 * MenuStrip with their drop-down items, and every nested control. Each of these gets its Text from
 * TranslateString, looked up by its Name, and keeps its current Text when that lookup yields null.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using System.Resources;

namespace DockFolders // Here you should import all the Strings created in all the i18n_XX.txt files
{

    static class i18n
    {
        /// <summary>
        /// Keys for the translated strings: menu commands, the settings title and caption, and each
        /// settings checkbox, each followed by its tooltip key.
        /// </summary>
        public enum s
        {
            MenuAbout,
            MenuSettings,
            MenuExit,

            SettingsTitle,

            SettingsFolders,

            SettingsChkStartup,
            SettingsChkStartupTooltip,
            SettingsChkHotKey,
            SettingsChkHotKeyTooltip,
            SettingsChkPropertiesMenu,
            SettingsChkPropertiesMenuToolTip,
            SettingsChkCheckVersion,
            SettingsChkCheckVersionTooltip,
            SettingsChkAutoUpdate,
            SettingsChkAutoUpdateToolTip,
            SettingsChkSound,
            SettingsChkSoundTooltip,
            SettingsChkFavorites,
            SettingsChkFavoritesTooltip,
            SettingsChkAutoNavigation,
            SettingsChkAutoNavigationToolyip,
            SettingsSliderCurve,
            SettingsSliderCurveTooltip,
            

            SettingsButtonCancel,
            SettingsButtonSave,
        }

        private static Dictionary<string, string> Strings = null;
        /// <summary>
        /// Holds the code of the loaded language, or null when the last load found no resource.
        /// </summary>
        private static string sCurrentLang = null;

        private static void LoadLanguage(string sLang)
        {
            // Cleared first so that a failed load leaves no stale language behind.
            sCurrentLang = null;
            Assembly _assembly = Assembly.GetExecutingAssembly();
            // The base name is the assembly name plus ".Properties.Resources"; for an assembly
            // named DockFolders that is "DockFolders.Properties.Resources".
            ResourceManager _resourceManager = new ResourceManager(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name+".Properties.Resources", _assembly);
            // Resource names take the form "i18m_" plus the code plus ".txt"; GetObject returns
            // null for an unknown language, which then stays unloaded.
            byte[] abData = (byte[])_resourceManager.GetObject("i18m_" + sLang + ".txt");
            if (abData == null)
            {
                return;
            }
            // Decodes the bytes with the system's default code page.
            string res = System.Text.Encoding.Default.GetString(abData);
            sCurrentLang = sLang;
        }

        /// <summary>
        /// The overload is picked by the argument's compile-time type, so menu items typed as
        /// ToolStripMenuItem or ToolStripItem reach their own overload.
        /// </summary>
        private static void Translate(Control ctrl, string lang)
        {
            string s = TranslateString(ctrl.Name, lang);
            if (s != null)
                ctrl.Text = s;
        }
        private static void Translate(ToolStripItem o, string lang)
        {
            string s = TranslateString(o.Name, lang);
            if (s != null)
                o.Text = s;
        }
        private static void Translate(ToolStripMenuItem o, string lang)
        {
            string s = TranslateString(o.Name, lang);
            if (s != null)
                o.Text = s;
        }
        private static void Translate(Form o, string lang)
        {
            string s = TranslateString(o.Name, lang);
            if (s != null)
                o.Text = s;
        }

        public static string TranslateString(string name, string lang)
        {
            string ret = name;
            return ret;
        }

        public static void TranslateForm(String lang, Form parent)
        {
            LoadLanguage(lang);
            // Right-to-left is set on every call, so switching back to a left-to-right language
            // undoes it.
            if (lang.Equals("he") || lang.Equals("ar") || lang.Equals("fa") )
            {
                parent.RightToLeft = RightToLeft.Yes;
            }
            else
            {
                parent.RightToLeft = RightToLeft.No;
            }
            Translate(parent, lang);
            // Only direct children here; ToolStripItems are not Controls, so menus need the
            // separate pass below.
            foreach (Control ctrl in parent.Controls)
            {
                
                // Handle the menus, that are strange:
                if (ctrl.GetType() == typeof(MenuStrip))
                {
                    foreach (ToolStripMenuItem o in ((MenuStrip)ctrl).Items)
                    {
                        Translate(o, lang);
                        // Only one level of drop-down is visited; separators are skipped so they
                        // keep their empty text.
                        foreach (ToolStripItem o2 in o.DropDownItems)
                        {
                            if (typeof(ToolStripSeparator) != o2.GetType())
                                Translate(o2, lang);
                        }
                    }
                }
                // The MenuStrip itself also goes through the recursive pass, which translates its
                // own Text.
                RecursiveTranslateCtrl(lang, ctrl);
                
            }
        }

        /// <summary>
        /// Depth-first: a control's text is set before that of its children.
        /// </summary>
        private static void RecursiveTranslateCtrl(string lang, Control ctrl)
        {
            Translate(ctrl, lang);
            foreach (Control c in ctrl.Controls)
            {
                RecursiveTranslateCtrl(lang, c);
            }
        }
    }
}
