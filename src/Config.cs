/*
 * Holds user settings, with defaults in field initializers, and stores them as JSON through
 * Newtonsoft.Json in DockFolders\DockFolder.cfg under the roaming application data folder.
 * SaveOptions and LoadOptions work on the Config passed in, not on this. LoadOptions replaces the
 * caller's reference only when the file exists and deserializes, and leaves it as it was
 * otherwise. Both catch any exception, log it and report failure by returning false.
 * getAnimationSteps derives the effective animation count from two fields.
 */
using System;
using System.IO;
using Newtonsoft.Json;

[Serializable()]
public class Config
{
    public string[] SourceFolders = { @"%userprofile%\documents|My Documents" };
    public string ValidFilters = @"*.*|*.lnk|*.rdp|*.exe|*.xls*|*.doc*|*.ppt*|*.pdf|*.zip";
    public bool EnableContextMenu = true;
    public string LabelFontFace = "Arial";
    public int LabelFontSize = 10;
    public bool UseSourceColors = false;
    public int Curve = 55;

    public int ColumnSeparation = 26;

    /// <summary>
    /// Values above 10 are capped by getAnimationSteps.
    /// </summary>
    public int AnimationSteps = 4;

    public bool LoadOnStartup = true;
    public bool Properties = true;
    public bool Sound = true;
    public bool IgnoreInfoFiles = true;
    public bool SaveMemoryMode = true;
    public int LoggingLevel = 2;


    public bool CheckNewVersion = true;
    public bool AutoUpdate = true;
    public bool DynamicLoad = true;


    public bool HighQuality = true;

    public bool EnableFavorites = true;
    public int InflateOver = 6;
    public int ShadowShift = -1;
    public bool IgnoreSystemFolders = true;

    #region Secret options (not available on UI)
    public bool ShowHidden = false;
    public bool EnableHotKey = false;
    public bool EnableTooltips = true;

    #endregion

    #region easter eggs
    public bool Master = false;
    public bool BetaTester = false;
    #endregion
    public bool AutoNavigate = false;
    public bool EnableDragDrop = false;


    /// <summary>
    /// Parses comma-separated key=value pairs: with "sort=name,view=list" and Option "view" it
    /// returns "list". Keys match case-sensitively, the first match wins, and an empty sOptions or
    /// no match yields sDefault.
    /// </summary>
    public string GetFolderOption(string sOptions, string Option, string sDefault)
    {
        if (sOptions.Length == 0)
        {
            return sDefault;
        }

        // Parts are not trimmed, so " view" does not match "view".
        string[] Options = sOptions.Split(',');
        foreach (string sOption in Options)
        {
            string[] FolderOption = sOption.Split('=');
            if (FolderOption[0] == Option)
                return FolderOption[1];
        }

        return sDefault;
    }

    /// <summary>
    /// Uses default unindented formatting, unlike the file written by SaveOptions.
    /// </summary>
    public string GetJSONSerialized()
    {
        return JsonConvert.SerializeObject(this);
    }
    public bool SaveOptions(Config CFG)
    {
        bool bRC = false;
        try
        {
            Log.logInfo("Saving configuration...");
            string sFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)
                 + "\\DockFolders";
            // Creates the folder on first save so WriteAllText has a target directory.
            if (!System.IO.Directory.Exists(sFolder))
            {
                System.IO.Directory.CreateDirectory(sFolder);
            }

            string computedSettings = JsonConvert.SerializeObject(CFG, Newtonsoft.Json.Formatting.Indented);
            // Replaces the whole file on each save.
            System.IO.File.WriteAllText(sFolder + "\\DockFolder.cfg", computedSettings);
            bRC = true;
        }
        catch (Exception error)
        {
            Log.logError(error, "[saving options]");
        }
        return bRC;
    }

    /// <summary>
    /// ref lets a successful load swap in a new instance; on a missing file or an error the
    /// caller's object is kept.
    /// </summary>
    public bool LoadOptions(ref Config CFG)
    {
        bool bRC = false;
        try
        {
            Log.logInfo("Loading configuration...");
            string sFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)
                    + "\\DockFolders";
            if (!System.IO.Directory.Exists(sFolder))
            {
                System.IO.Directory.CreateDirectory(sFolder);
            }
            if (System.IO.File.Exists(sFolder + "\\DockFolder.cfg"))
            {
                string computedSettings = System.IO.File.ReadAllText(sFolder + "\\DockFolder.cfg");
                // Newtonsoft builds a fresh Config, so fields absent from the file keep their
                // initializer defaults.
                CFG = JsonConvert.DeserializeObject<Config>(computedSettings);
                bRC = true;
            }
            else
            {
                Log.logInfo("Configuration file not found. Using default settings");
            }
        }
        catch (Exception error)
        {
            Log.logError(error, "[loading options]");
        }
        return bRC;
    }

    public int getAnimationSteps()
    {
        // AnimationSteps 25 gives 10 and 4 gives 4; when AutoNavigate is true the result is 1
        // whatever AnimationSteps holds.
        int animation = Math.Min(this.AnimationSteps, 10);
        if (this.AutoNavigate == true)
        {
            animation = 1;
        }
        return animation;
    }


}
