/*
 * Finds the deepest directory two paths have in common by splitting each into its chain of
 * directory names from the root down and keeping the leading names that match.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace torneTec.RealTimeTesting.Utils
{
    public class RttFileHelper
    {
        /// <summary>
        /// Wrapping both strings in DirectoryInfo resolves relative paths to full paths before they
        /// are compared.
        /// </summary>
        public static string GetParentDirectory(string path1, string path2)
        {
            DirectoryInfo dir1 = new DirectoryInfo(path1);
            DirectoryInfo dir2 = new DirectoryInfo(path2);

            return GetParentDirectory(dir1, dir2);
        }

        public static string GetParentDirectory(DirectoryInfo dir1, DirectoryInfo dir2)
        {
            List<string> path1 = new List<string>();
            List<string> path2 = new List<string>();
            String retStr = String.Empty;
            int count = 0;

            //wenn 2 die Verzeichnisse identisch sind brauch man nicht weitermachen da 
            //das Ergebnis auf jeden Fall der Pfad der beiden Verzeichnisse.
            if (dir1.FullName == dir2.FullName)
            {
                return dir1.FullName;
            }

            // Walking Parent up to null collects names leaf first, so each list is reversed to
            // start at the root; for example, C:\A\B gives C:\, A, B.
            while (dir1 != null)
            {
                path1.Add(dir1.Name);
                dir1 = dir1.Parent;
            }
            path1.Reverse();

            while (dir2 != null)
            {
                path2.Add(dir2.Name);
                dir2 = dir2.Parent;
            }
            path2.Reverse();


            if (path1.Count >= path2.Count)
            {
                count = path2.Count;
            }
            else
            {
                count = path1.Count;
            }

            // Names are compared case-sensitively. Paths on different drives share no root and
            // give an empty string, while C:\A\B and C:\A\C give C:\A.
            for (int i = 0; i < count; i++)
            {
                if (path1[i] == path2[i])
                {
                    retStr = Path.Combine(retStr, path1[i]);
                }
                else
                {
                    break;
                }
            }

            return retStr;
        }

    }
}
