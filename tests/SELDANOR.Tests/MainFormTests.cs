/*
 * xUnit tests that drive MainForm only through its controls, found by name: they type into boxes,
 * pick tree nodes, call PerformClick on buttons and read back text and list box lines.
 * MainFormTests builds and shows a fresh form for each test from the skills folder beside the test
 * binary. ParseErrorTests builds each form from a temporary skills folder holding one cooking.txt,
 * and a timer closes any window that opens while the form loads. Tests run one at a time because
 * they change the process-wide current directory and thread culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using SELDANOR;
using Xunit;

// One window at a time: the forms share the display and the current directory.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SELDANOR.Tests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so every test starts from a just-built form with
    /// its default field values.
    /// </summary>
    public class MainFormTests : IDisposable
    {
        private readonly MainForm form;

        public MainFormTests()
        {
            // The program reads skills/ from the current directory; the build puts it beside the exe.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            form = new MainForm();
            // Showing the form matters: a control's Visible reads false while its parent form is
            // hidden, so the panel checks and view switches depend on it.
            form.Show();
        }

        public void Dispose() { form.Dispose(); }

        /// <summary>
        /// Find searches nested panels too, because searchAllChildren is true; a wrong name throws
        /// at [0] and a wrong type throws at the cast.
        /// </summary>
        private T Get<T>(string name) where T : Control { return (T)form.Controls.Find(name, true)[0]; }
        private string Text(string name) { return Get<Control>(name).Text; }
        private void Type(string name, string text) { Get<Control>(name).Text = text; }
        private void Click(string name) { Get<Button>(name).PerformClick(); }
        private string[] ListLines(string name) { return Get<ListBox>(name).Items.Cast<object>().Select(o => o.ToString()).ToArray(); }

        /// <summary>
        /// Each Single throws when a level has no node with that text or has more than one, so a
        /// typo fails here and not in an assert.
        /// </summary>
        private void AddItem(string skill, string category, string item, string amount)
        {
            TreeView tree = Get<TreeView>("skillTreeView");
            tree.SelectedNode = tree.Nodes.Cast<TreeNode>().Single(n => n.Text == skill)
                .Nodes.Cast<TreeNode>().Single(n => n.Text == category)
                .Nodes.Cast<TreeNode>().Single(n => n.Text == item);
            Type("amountTextBox", amount);
            Click("addButton");
        }

        private void Calculate(string currentXp, string wantedLevel, string xpPerUnit)
        {
            Type("currentXpTextbox", currentXp);
            Type("wantedLevelTextbox", wantedLevel);
            Type("xpPrUnitTextbox", xpPerUnit);
            Click("calculateButton");
        }

        /// <summary>
        /// Expects exactly three skill files; the top-level node's text is the file name with its
        /// first letter uppercased, so mining.txt shows as "Mining".
        /// </summary>
        [Fact]
        public void Start_TreeHoldsEverySkillFileWithItsCategoriesAndItems()
        {
            TreeNode[] skills = Get<TreeView>("skillTreeView").Nodes.Cast<TreeNode>().ToArray();
            FileInfo[] files = new DirectoryInfo("skills").GetFiles("*.txt");
            Assert.Equal(3, files.Length);
            Assert.Equal(files.Length, skills.Length);
            foreach (FileInfo file in files)
            {
                string name = Path.GetFileNameWithoutExtension(file.Name);
                TreeNode skill = skills.Single(s => s.Text == char.ToUpper(name[0]) + name.Substring(1));
                string[] lines = File.ReadAllLines(file.FullName);
                // Category nodes must match the lines starting with "-", in file order and without
                // the dash.
                Assert.Equal(lines.Where(l => l.StartsWith("-")).Select(l => l.Substring(1)),
                    skill.Nodes.Cast<TreeNode>().Select(c => c.Text));
                // Item names are the first tab-separated field of each line that holds a tab,
                // compared across all categories together; OfType skips any child node that is not
                // an XpObject.
                Assert.Equal(lines.Where(l => l.Contains("\t")).Select(l => l.Split('\t')[0]),
                    skill.Nodes.Cast<TreeNode>().SelectMany(c => c.Nodes.OfType<XpObject>()).Select(x => x.getName()));
            }
        }

        /// <summary>
        /// Each added line reads amount * name (xp) = amount times xp, so 2 * 37.5 = 75 and 3 * 50
        /// = 150, and the xp per unit box becomes their sum, 225.
        /// </summary>
        [Fact]
        public void Add_ListsTheItemsTheHighestMinimumLevelAndTheirXpAsXpPerUnit()
        {
            Type("currentXpTextbox", "0");
            Type("wantedLevelTextbox", "10");
            AddItem("Woodcutting", "Trees", "Oak", "2");
            AddItem("Mining", "Ores", "Coal", "3");

            // The minimum level line always stays last, and it holds the highest level among the
            // added items, not a total.
            Assert.Equal(new[] { "2 * Oak (37.5) = 75", "3 * Coal (50) = 150", "Minmum level: 30" }, ListLines("addedItemsListBox"));
            Assert.Equal("225", Text("xpPrUnitTextbox"));
            // Level 10 needs 1154 xp: 1154 / 225 rounds up to 6.
            Assert.Equal("6", Text("numbersToGo"));
            Assert.Equal("6", Text("simpleNumbersToGo"));
            Assert.Equal("1154", Text("neededXpTextbox"));
        }

        /// <summary>
        /// After removing index 0 (Yew), the totals and minimum level come only from Shrimps: 4 *
        /// 10 = 40 and level 1.
        /// </summary>
        [Fact]
        public void Remove_TakesThePickedLineButNeverTheMinimumLevelLine()
        {
            AddItem("Woodcutting", "Trees", "Yew", "1");
            AddItem("Fishing", "Net", "Shrimps", "4");
            ListBox list = Get<ListBox>("addedItemsListBox");

            list.SelectedIndex = 0;
            Click("removeButton");
            Assert.Equal(new[] { "4 * Shrimps (10) = 40", "Minmum level: 1" }, ListLines("addedItemsListBox"));
            Assert.Equal("40", Text("xpPrUnitTextbox"));

            // Index 1 is now the minimum level line, and removing it must leave the list
            // unchanged.
            list.SelectedIndex = 1;
            Click("removeButton");
            Assert.Equal(new[] { "4 * Shrimps (10) = 40", "Minmum level: 1" }, ListLines("addedItemsListBox"));
        }

        [Fact]
        public void Calculate_GivesNeededXpAndRoundsAndRestartsTheRoundTimes()
        {
            Calculate("0", "10", "100");
            // Calculate already starts the round clock, so this first click after it logs a round
            // time.
            Click("gotOne");
            Assert.Single(ListLines("individualTimeListbox"));
            Assert.NotEqual("", Text("simpleAverageTimeTextBox"));
            Assert.NotEqual("", Text("simpleTimeLeftTextBox"));

            // A new calculation redoes the numbers (1154 - 83 = 1071, so 10.71 rounds up to 11)
            // and clears every round time and average.
            Calculate("83", "10", "100");

            Assert.Equal("1071", Text("neededXpTextbox"));
            Assert.Equal("11", Text("numbersToGo"));
            Assert.Equal("11", Text("simpleNumbersToGo"));
            Assert.Empty(ListLines("individualTimeListbox"));
            Assert.Equal("", Text("averageTimeTextBox"));
            Assert.Equal("", Text("timeLeftTextBox"));
            Assert.Equal("", Text("simpleAverageTimeTextBox"));
            Assert.Equal("", Text("simpleTimeLeftTextBox"));

            // Level 99 needs 13034431 xp: at 100 a round that is 130345 rounds, all six digits kept.
            Calculate("0", "99", "100");
            Assert.Equal("130345", Text("numbersToGo"));
            Assert.Equal("130345", Text("simpleNumbersToGo"));
        }

        [Fact]
        public void GotOne_Advanced_CountsDownAddsTheXpAndTimesTheRound()
        {
            // Level 3 needs 174 xp, and 174 / 100 rounds up to 2 rounds.
            Calculate("0", "3", "100");
            Assert.Equal("2", Text("numbersToGo"));

            // This wait makes the round last just over a second, so its time shows as 0:00:01.
            Thread.Sleep(1100);
            Click("gotOne");

            Assert.Equal("1", Text("numbersToGo"));
            Assert.Equal("1", Text("simpleNumbersToGo"));
            Assert.Equal("100", Text("currentXpTextbox"));
            // The needed xp drops by one round's xp: 174 - 100 = 74.
            Assert.Equal("74", Text("neededXpTextbox"));
            Assert.Equal(new[] { "1    0:00:01" }, ListLines("individualTimeListbox"));
            Assert.Equal("0:00:01", Text("averageTimeTextBox"));
            // One round is left after this one, so the time left is one average round.
            Assert.Equal("0:00:01", Text("timeLeftTextBox"));
            Assert.Equal("0:00:01", Text("simpleTimeLeftTextBox"));
        }

        [Fact]
        public void GotOne_Simple_CountsDownAndAddsFractionalXpWithoutDrift()
        {
            // At 37.5 a round, 174 needs 5 rounds; clicking extra switches to the simple panel so
            // its button is the one on screen.
            Calculate("0", "3", "37.5");
            Click("extra");
            Click("simpleGotOneButton");
            Click("simpleGotOneButton");

            Assert.Equal("3", Text("simpleNumbersToGo"));
            Assert.Equal("3", Text("numbersToGo"));
            // Two clicks add 37.5 twice, giving exactly 75 with no rounding error, and 174 - 75 =
            // 99 still needed.
            Assert.Equal("75", Text("currentXpTextbox"));
            Assert.Equal("99", Text("neededXpTextbox"));
            Assert.Equal(2, ListLines("individualTimeListbox").Length);
            Assert.NotEqual("", Text("simpleAverageTimeTextBox"));
        }

        /// <summary>
        /// With no calculation the counter starts at 1, as the invalid-input test also expects. The
        /// first click takes it to 0 and logs no round. The second finds it at 0, leaves the xp
        /// unchanged and only logs a round.
        /// </summary>
        [Fact]
        public void GotOne_FirstClickOnlyStartsTheClockAndTheCounterStopsAtZero()
        {
            Type("xpPrUnitTextbox", "10");
            Click("gotOne");
            Assert.Equal("0", Text("numbersToGo"));
            Assert.Equal("11", Text("currentXpTextbox"));
            Assert.Empty(ListLines("individualTimeListbox"));

            Click("gotOne");
            Assert.Equal("0", Text("numbersToGo"));
            Assert.Equal("11", Text("currentXpTextbox"));
            Assert.Single(ListLines("individualTimeListbox"));
            // No rounds are left, so the time left is zero whatever the average is.
            Assert.Equal("0:00:00", Text("timeLeftTextBox"));
        }

        /// <summary>
        /// Setting Text in code bypasses any MaxLength, so the nine-character cut and the copy to
        /// the twin counter must come from the form's own change handling.
        /// </summary>
        [Fact]
        public void Counters_KeepEachOtherInStepAndCutTextToNineCharacters()
        {
            Type("numbersToGo", "1234567890");
            Assert.Equal("123456789", Text("numbersToGo"));
            Assert.Equal("123456789", Text("simpleNumbersToGo"));

            Type("simpleNumbersToGo", "9876543210");
            Assert.Equal("987654321", Text("simpleNumbersToGo"));
            Assert.Equal("987654321", Text("numbersToGo"));
        }

        /// <summary>
        /// The extra button shows the simple view, hides the extra and tree panels and keeps the
        /// form on top; simpleExtraButton reverses all four.
        /// </summary>
        [Fact]
        public void SimpleAndAdvanced_SwitchTheViewsAndTheTrackBarSetsTheOpacity()
        {
            Click("extra");
            Assert.True(Get<Panel>("simplePanel").Visible);
            Assert.False(Get<Panel>("extraPanel").Visible);
            Assert.False(Get<Panel>("treePanel").Visible);
            Assert.True(form.TopMost);

            Click("simpleExtraButton");
            Assert.False(Get<Panel>("simplePanel").Visible);
            Assert.True(Get<Panel>("extraPanel").Visible);
            Assert.True(Get<Panel>("treePanel").Visible);
            Assert.False(form.TopMost);

            TrackBar trackBar = Get<TrackBar>("opacityTrackBar");
            trackBar.Value = 40;
            // Setting Value alone does not raise Scroll, so the protected OnScroll is invoked by
            // reflection to fire the form's handler; 40 becomes an opacity of 0.4.
            typeof(TrackBar).GetMethod("OnScroll", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(trackBar, new object[] { EventArgs.Empty });
            Assert.Equal(0.4, form.Opacity, 2);
        }

        /// <summary>
        /// Only one box holds "abc" at a time while the others stay valid, and the outputs must
        /// keep the fresh form's values; the loop then restores that box.
        /// </summary>
        [Fact]
        public void Calculate_WithANonNumberInAnyBoxLeavesEveryFieldAsItWas()
        {
            Type("currentXpTextbox", "0");
            Type("xpPrUnitTextbox", "50");
            foreach (string box in new[] { "currentXpTextbox", "wantedLevelTextbox", "xpPrUnitTextbox" })
            {
                string before = Text(box);
                Type(box, "abc");
                Click("calculateButton");
                Assert.Equal("0", Text("neededXpTextbox"));
                Assert.Equal("1", Text("numbersToGo"));
                Type(box, before);
            }
        }
    }

    public class ParseErrorTests
    {
        // Loads a skills folder that holds one cooking.txt with this text. Each box waits for a
        // click: a timer in its message loop closes it and keeps its title in shown.
        private static TreeNode LoadCooking(string text, List<string> shown)
        {
            // A random folder name keeps each run apart from earlier runs and other temp files.
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(dir, "skills"));
            File.WriteAllText(Path.Combine(dir, "skills", "cooking.txt"), text);
            Environment.CurrentDirectory = dir;

            System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer { Interval = 200 };
            // ToArray copies the open forms first, because closing a form changes
            // Application.OpenForms while it is being enumerated.
            closer.Tick += (s, e) => { foreach (Form open in Application.OpenForms.Cast<Form>().ToArray()) { shown.Add(open.Text); open.Close(); } };
            closer.Start();
            MainForm form;
            // The load happens inside the constructor, so the timer must be running before it; the
            // finally stops the timer even when the constructor throws.
            try { form = new MainForm(); }
            finally { closer.Stop(); }

            using (form)
            {
                // Single also checks that the tree holds exactly one skill node, the one built
                // from cooking.txt.
                TreeNode skill = form.Controls.Find("skillTreeView", true).Cast<TreeView>().Single().Nodes.Cast<TreeNode>().Single();
                // The working directory moves off the folder before deleting it, because Windows
                // will not delete a directory that is a process's current directory.
                Environment.CurrentDirectory = Path.GetTempPath();
                Directory.Delete(dir, true);
                return skill;
            }
        }

        [Fact]
        public void ALineWithANonNumberLevelOrTooFewFieldsShowsTheParseErrorBoxAndTheRestOfTheFileLoads()
        {
            List<string> shown = new List<string>();
            // Trout's level is not a number and Pike has only two fields, so each gives one error,
            // while Salmon after them still loads.
            TreeNode skill = LoadCooking("-Fish\nShrimps\t1\t30\tf\nTrout\tfifteen\t70\tf\nPike\t20\nSalmon\t25\t90\tm\n", shown);

            Assert.Equal(new[] { "Parse error", "Parse error" }, shown);
            Assert.Equal("Cooking", skill.Text);
            Assert.Equal(new[] { "Shrimps", "Salmon" }, skill.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
        }

        [Fact]
        public void ACategoryKeepsItsLastItemBeforeTheNextCategoryOrABlankLineAndXpReadsTheSameInEveryCulture()
        {
            List<string> shown = new List<string>();
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // In de-DE the decimal separator is a comma, and a culture-sensitive parse would read
            // "70.5" as 705, so this culture shows whether the xp parsing depends on the culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            TreeNode skill;
            try { skill = LoadCooking("-Fish\r\nShrimps\t1\t30\tf\r\nTrout\t15\t70.5\tf\r\n\r\n-Pies\r\nRedberry pie\t10\t78\tf\r\n-Pizzas\r\nPlain pizza\t35\t143\tf\r\n", shown); }
            finally { Thread.CurrentThread.CurrentCulture = culture; }

            Assert.Empty(shown);
            Assert.Equal(new[] { "Fish", "Pies", "Pizzas" }, skill.Nodes.Cast<TreeNode>().Select(n => n.Text));
            Assert.Equal(new[] { "Shrimps", "Trout" }, skill.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
            // Redberry pie directly precedes the next category line with no blank line before it,
            // and it must still be kept.
            Assert.Equal(new[] { "Redberry pie" }, skill.Nodes[1].Nodes.Cast<TreeNode>().Select(n => n.Text));
            Assert.Equal(70.5, ((XpObject)skill.Nodes[0].Nodes[1]).getXp());
        }
    }
}
