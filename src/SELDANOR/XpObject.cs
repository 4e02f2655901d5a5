/*
 * A tree node for one trainable item. Its displayed text is the name, and it stores the minimum
 * level, the xp per item and a members-only flag. It also has an amount that starts at zero and
 * changes only through setAmount.
 */
using System.Windows.Forms;

namespace SELDANOR
{
    public class XpObject : TreeNode
    {
        private string name;
        private double xp;
        private int minLevel;
        private bool members;
        private int amount;

        public XpObject(string name, int minLevel, double xp, bool members) : base(name)
        {
            this.name = name;
            this.xp = xp;
            this.minLevel = minLevel;
            this.members = members;
            this.amount = 0;
        }

        public void setAmount(int amount) { this.amount = amount; }
        public int getAmount() { return this.amount; }
        public double getXp() { return this.xp; }
        public string getName() { return this.name; }
        public int getMinLevel() { return this.minLevel; }
        public bool getMembers() { return this.members; }

        /// <summary>
        /// Replaces TreeNode's own ToString, while the node's displayed text stays the name passed
        /// to the base constructor.
        /// </summary>
        public override string ToString()
        {
            return "name: " + name + ", min level: " + minLevel + ", xp: " + xp + ", member only: " + members;
        }
    }
}
