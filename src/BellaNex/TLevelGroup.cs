/*
 * Splits the rows of a ListView into index ranges FirstIndex..LastIndex. "total" gives one range
 * over all rows, and "individual" gives one range per row; with jointFlag, "individual" instead
 * gives one range per run of rows whose column 1 reads "Yes", plus the row after the run. Any
 * other mode returns false, and Items is appended to, never cleared.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace BellaNex
{
    class TLevelGroup
    {
        public List<ListItem> Items = new List<ListItem>();

        public bool MakeItems(ListView MusicList, bool jointFlag, string levelMode)
        {
            if (levelMode == "total")
            {
                Items.Add(new ListItem(0, MusicList.Items.Count - 1));
            }
            else if (levelMode == "individual")
            {
                if (jointFlag == false)
                {
                    for (int i = 0; i < (MusicList.Items.Count); i++)
                        Items.Add(new ListItem(i, i));
                }
                else
                {
                    // Rows Yes, No, Yes, Yes, No give ranges 0..1 and 2..4; the last row's flag is
                    // never tested because the inner loop stops at Count-1.
                    int i = 0;
                    do
                    {
                        Items.Add(new ListItem(i, i));
                        for (; (i < MusicList.Items.Count - 1) && (MusicList.Items[i].SubItems[1].Text == "Yes"); i++)
                        {
                        }

                        Items[Items.Count - 1].LastIndex = i;
                        i++;
                    } while (i < MusicList.Items.Count);
                }
            }
            else // error
            {
                return false;
            }
            return true;
        }

        public class ListItem
        {
            public int FirstIndex;
            public int LastIndex;
            /// <summary>
            /// Starts at 0 for the caller to fill.
            /// </summary>
            public double MaxValue;

            public ListItem(int firstIndexValue, int lastIndexValue)
            {
                FirstIndex = firstIndexValue;
                LastIndex = lastIndexValue;
                MaxValue = 0;
            }
        }
    }
}
