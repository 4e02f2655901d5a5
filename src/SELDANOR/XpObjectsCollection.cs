/*
 * Builds one tree for each .txt file in the skills folder, which is resolved against the current
 * directory, and keeps these trees in the array that getTreeNodes returns. parseFile reads a file
 * line by line. A line starting with '-' opens a category that takes the following lines as its
 * items. Any other line that is not a '#' comment or blank becomes an item directly under the
 * skill. parse turns a tab-separated line into an XpObject and reports a malformed line as a
 * FormatException, which parseFile shows in a message box before skipping that line.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace SELDANOR
{
    public class XpObjectsCollection
    {
        // treenodes
        private TreeNode[] treeNodes;

        public XpObjectsCollection()
        {
            DirectoryInfo di = new DirectoryInfo("skills");
            FileInfo[] rgFiles = di.GetFiles("*.txt");

            treeNodes = new TreeNode[rgFiles.Length];
            // parse the files
            for (int i = 0; i < rgFiles.Length; i++)
                treeNodes[i] = parseFile(rgFiles[i]);
        }

        public TreeNode[] getTreeNodes() { return this.treeNodes; }

        private TreeNode parseFile(FileInfo fi)
        {
            StreamReader sr = new StreamReader(fi.FullName);
            String currentLine;
            String textFileName = fi.Name;
            // Drops the extension and capitalises the first letter. For example, "agility.txt" (11
            // characters) becomes "A" + Substring(1, 6), which is "Agility". The length arithmetic
            // expects a four-character extension.
            textFileName = Char.ToUpper(textFileName[0]) + textFileName.Substring(1, textFileName.Length - 5);

            TreeNode skill = new TreeNode(textFileName); // Agility, Firemaking, etc..

            while ((currentLine = sr.ReadLine()) != null)
            {
                if (currentLine.StartsWith("-"))
                {
                    TreeNode mainCategory = new TreeNode(currentLine.Substring(1, currentLine.Length - 1));
                    String currentLoopLine;
                    while ((currentLoopLine = sr.ReadLine()) != null)
                    {
                        try
                        {
                            mainCategory.Nodes.Add(parse(currentLoopLine));
                        }
                        catch (FormatException)
                        {
                            MessageBox.Show("Parse error in file " + fi.Name + "\nAt line \"" + currentLoopLine + "\"", "Parse error");
                        }
                        // Peek checks the first character of the next line, so a category ends
                        // after this line when the next one starts with '-' or is empty (CRLF or LF).
                        if (sr.Peek() == '-' || sr.Peek() == '\r' || sr.Peek() == '\n')
                            break;
                    }
                    skill.Nodes.Add(mainCategory);
                }
                // After a category has been read, currentLine is still the '-' header, so this
                // test skips it. The category's items were already consumed by the inner loop.
                if (!currentLine.StartsWith("#") && !currentLine.StartsWith("-") && currentLine != "")
                {
                    try
                    {
                        skill.Nodes.Add(parse(currentLine));
                    }
                    catch (FormatException)
                    {
                        MessageBox.Show("Parse error in file " + fi.Name + "\nAt line \"" + currentLine + "\"", "Parse error");
                    }
                }
            }
            sr.Close();
            return skill;
        }

        private XpObject parse(String tempString)
        {
            try
            {
                String[] temp = tempString.Split('\t');
                String name = temp[0];
                int minLevel = int.Parse(temp[1]);
                // The files write xp with a dot, whatever the culture of the machine.
                double xp = double.Parse(temp[2], System.Globalization.CultureInfo.InvariantCulture);
                // Only an exact "m" marks an item as members-only, and any other text counts as
                // free.
                bool members = temp[3] == "m";
                return new XpObject(name, minLevel, xp, members);
            }
            catch (FormatException)
            {
                throw new FormatException();
            }
            // A line with fewer than four fields is a parse error too.
            catch (IndexOutOfRangeException)
            {
                throw new FormatException();
            }
        }
    }
}
