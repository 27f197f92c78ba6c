using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DockFolders
{
    public class Suggest
    {
		//Tweaks (INT)
		private const string FILENAME = "usage.stats";
        private const int NUMTOPITEMS = 4;          //number of suggestions
        private const int MINCLICKS = 2;           //clicks needed before top tabs appear

        //RAM representation of the file
        private List<FileEntry> FileEntries;
        private List<string> TopEntries;
        
        public class FileEntry
        {
            public int iCount { get; set; }
            public string sPath { get; set; }
            
            public FileEntry(string FilePath, int iStartCount = 1)
            {
                sPath = FilePath;
                iCount = iStartCount;
            }
        }

        private DateTime dLastClear;

        public Suggest()
        {
            //initialize class
            FileEntries = new List<FileEntry>();
            TopEntries = new List<string>();

            //load file into memory
            LoadFromFile();

            //calculate top X items
            CalculateTopItems();

            //first timer
            dLastClear = DateTime.Now;
        }

        public void Clear()
        {
            TopEntries.Clear();
        }

        public void SmartClear()
        {
            //clear old suggestions
            if ( (DateTime.Now - dLastClear).TotalSeconds < 7200 ) return;

            if (FileEntries.Count > 0) Log.logInfo("Clearing suggestions... (" + FileEntries.Count.ToString() + " in list)");

            dLastClear = DateTime.Now;   //start timer
            // Each pass trims a tenth of every count using integer division, so a count of 25
            // becomes 23, while counts under 10 never fade.
            foreach (FileEntry f in FileEntries)
                f.iCount -= f.iCount / 10;   //progressively clear history
        }

        public void AddEntry (string sFile)
        {
            //Add current selected file & update file
            FileEntry find = FileEntries.Find(x => x.sPath.ToUpper() == sFile.ToUpper());
            if (find == null) FileEntries.Add(new FileEntry(sFile));
            else find.iCount++;

            // Decay runs before sorting, so the order and the top items reflect the faded counts.
            SmartClear();        //perform smart clear if needed, before searching for favorites!
            Sort();                     //sort list by count - should be fast as most functions don't alter order
            DumpToFile();               //Save changes
            CalculateTopItems();        //Updates favorites
        }

        public List<string> GetTopEntries()
        {
            // Returns the live list, which Clear and the next recalculation empty in place.
            return TopEntries;
        }

        /// <summary>
        /// Sort the FileEntry list by count, highest first
        /// </summary>
        private void Sort()
        {
            // Sorts in descending order of count.
            FileEntries.Sort((a, b) => b.iCount - a.iCount);
        }

        /// <summary>
        /// Get the top X entries, dropping entries whose file no longer exists.
        /// </summary>
        private void CalculateTopItems()
        {
            TopEntries.Clear();

            if (FileEntries.Count == 0) return;                 //first run?
            // The list is kept sorted highest first, so if the first entry is below MINCLICKS, no
            // entry qualifies.
            if (FileEntries[0].iCount < MINCLICKS) return;      //top entry needs enough clicks

            int i = 0;
            try
            {
                for (; i < NUMTOPITEMS && i < FileEntries.Count; i++)
                {
                    //here we could do housekeeping and check if the file still exists!
                    if (File.Exists(FileEntries[i].sPath)) TopEntries.Add(FileEntries[i].sPath);
                    else
                    {
                        // The missing entry is removed for good, not just skipped.
                        FileEntries.RemoveAt(i);
                        // Stepping back lets the entry that slid into slot i be checked next, so
                        // up to NUMTOPITEMS existing paths can still be collected.
                        i--;
                    }
                }
            }
            catch (Exception e)
            {
                Log.logError(e, "");
            }


            //Update Stats
            Stats.UpdateCounter("FAVORITES", TopEntries.Count());
        }

        /*****************
         * File routines *
         * ***************/
        private void DumpToFile()
        {
            //delete and rewrite everything
            if (File.Exists(FILENAME)) File.Delete(FILENAME);

            using (TextWriter tw = new StreamWriter(FILENAME))
            {
                // Entries used only once are not written, so they are forgotten on the next start.
                foreach (FileEntry f in FileEntries)
                    if (f.iCount > 1) tw.WriteLine(f.iCount.ToString() + ";" + f.sPath);
            }
        }

        private void LoadFromFile()
        {
            if (!File.Exists(FILENAME)) return;

            // ReadLines reads lazily, so the file stays open until the loop ends.
            IEnumerable<String> readText = File.ReadLines(FILENAME);
            FileEntries.Clear();

            foreach (String line in readText)
            {
                try
                {
                    if (line.Length == 0) continue;
                    string[] aParts = line.Split(new char[] { ';' }, 2);

                    // The count comes before the first ';' and the path after it. A line that
                    // fails to parse is logged and skipped, and the rest still loads.
                    FileEntries.Add(new FileEntry(aParts[1], int.Parse(aParts[0])));
                }
                catch (Exception e)
                {
                    Log.logError(e, "");
                }
            }

        }
    }
}
