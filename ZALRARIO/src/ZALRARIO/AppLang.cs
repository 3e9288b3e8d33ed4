/*
 * Reads language XML files from a languages folder to supply localized strings and control
 * captions for Windows Forms, and writes a form's current captions back in the same layout.
 * GetText looks up one string, and ReadResource builds a name-to-text table for one form, which
 * getNames applies by walking the control tree with GetSubControls. setNames walks the same tree
 * through SetSubControls and WriteControlsToXml and produces the Form/Controls/Control layout that
 * ReadResource reads. ReadDefaultLanguage and WriteDefaultLanguage keep a language code in
 * LanguageDefine.xml, and GetLanguageList reads item lists from Config.xml. Resource files are
 * read under Application.StartupPath, while LanguageDefine.xml, Config.xml and the files setNames
 * writes use relative paths, which resolve against the process's current directory.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using System.Collections;
using System.Data;

namespace ZALRARIO
{
    /// <summary>
    /// Holds no state, so each call opens and parses its XML file again.
    /// </summary>
    public sealed class AppLang
    {
        /// <summary>
        /// Uses the language held in clHEFSInfo.sHEFSLanguage.
        /// </summary>
        public static string GetText(string aID) {
            return AppLang.GetText(aID, clHEFSInfo.sHEFSLanguage);
        }

        /// <summary>
        /// Scans the String entries in file order and returns the text of the first one whose name
        /// matches aID, ignoring case, so "btnOk" matches name="BTNOK". It returns an empty string
        /// when nothing matches.
        /// </summary>
        public static string GetText(string aID, string aLang)
        {
            string str = "";
            XmlTextReader reader = null;

            // For aLang "DE" this reads languages\Resource_DE.xml, and if that file is missing it
            // reads languages\Resource.xml instead.
            FileInfo fi = new FileInfo(Application.StartupPath + "\\languages\\Resource_" + aLang + ".xml");
            if (!fi.Exists)
                reader = new XmlTextReader(Application.StartupPath + "\\languages\\Resource.xml");
            else
                reader = new XmlTextReader(Application.StartupPath + "\\languages\\Resource_" + aLang + ".xml");
            // With no resolver, the reader does not fetch external DTDs or entities that the file
            // refers to.
            reader.XmlResolver = null;

            XmlDocument dom = new XmlDocument();
            dom.Load(reader);
            XmlNode root = dom.DocumentElement;
            // Only String elements directly under a Strings child of the root element are
            // searched.
            XmlNodeList list = root.SelectNodes("Strings/String");

            XmlNode nodeName = null;
            XmlNode nodeText = null;
            foreach (XmlNode node in list)
            {
                try
                {
                    nodeName = node.SelectSingleNode("@name");
                    nodeText = node.SelectSingleNode("@text");

                    // Both sides are lower-cased before they are compared, and the break stops the
                    // loop so that a later duplicate name is never used.
                    if (nodeName != null && nodeName.InnerText.ToLower() == aID.ToLower())
                    {
                        str = nodeText.InnerText;
                        break;
                    }
                }
                catch (FormatException e)
                {
                    // A FormatException from one entry is written to the console, and the loop
                    // goes on to the next entry.
                    Console.WriteLine(e.ToString());
                }
            }

            reader.Close();
            return str;
        }

        /// <summary>
        /// Returns the text of the DefaultLanguage element directly under the root of
        /// LanguageDefine.xml.
        /// </summary>
        public static string ReadDefaultLanguage()
        {
            XmlTextReader reader = new XmlTextReader(@"languages/LanguageDefine.xml");
            reader.XmlResolver = null;
            XmlDocument dom = new XmlDocument();
            dom.Load(reader);
            XmlNode root = dom.DocumentElement;
            XmlNode node = root.SelectSingleNode("DefaultLanguage");

            // "EN" is returned when the file has no DefaultLanguage element at that level.
            string lang = "EN";
            if (node != null)
                lang = node.InnerText;

            reader.Close();

            return lang;
        }

        /// <summary>
        /// Loads LanguageDefine.xml into a DataSet, changes the DefaultLanguage value of its first
        /// Language row, and saves the file again.
        /// </summary>
        public static void WriteDefaultLanguage(string lang)
        {
            DataSet ds = new DataSet();
            ds.ReadXml(@"languages/LanguageDefine.xml");
            DataTable dt = ds.Tables["Language"];
            // Throws when the inferred data has no Language table, because dt is null, or when
            // that table has no rows.
            dt.Rows[0]["DefaultLanguage"] = lang;
            ds.AcceptChanges();
            // The whole file is rewritten from the DataSet, so its layout follows DataSet
            // serialization, not the original text.
            ds.WriteXml(@"languages/LanguageDefine.xml");
        }

        /// <summary>
        /// Returns the inner texts of the List/Item elements under every Area whose Language child
        /// equals lang, in document order.
        /// </summary>
        public static IList GetLanguageList(string lang)
        {
            IList list = new ArrayList();
            XmlTextReader reader = new XmlTextReader(@"languages/Config.xml");
            reader.XmlResolver = null;
            XmlDocument dom = new XmlDocument();
            dom.Load(reader);
            XmlNode root = dom.DocumentElement;
            // The XPath match on Language is exact and case-sensitive. Items from several matching
            // Areas are joined into one list, and no match gives an empty list.
            XmlNodeList nodeitem = root.SelectNodes("Area[Language='" + lang + "']/List/Item");

            foreach (XmlNode node in nodeitem)
            {
                list.Add(node.InnerText);
            }
            reader.Close();
            return list;
        }


        /// <summary>
        /// Builds the caption table for one form from the same file choice that GetText makes:
        /// Resource_&lt;lang&gt;.xml, or Resource.xml when that file is missing.
        /// </summary>
        public static Hashtable ReadResource(string frmName, string lang)
        {
            Hashtable names = new Hashtable();
            XmlTextReader reader = null;
            FileInfo fi = new FileInfo(Application.StartupPath + "\\languages\\Resource_" + lang + ".xml");
            if (!fi.Exists)
                reader = new XmlTextReader(Application.StartupPath + "\\languages\\Resource.xml");
            else
                reader = new XmlTextReader(Application.StartupPath + "\\languages\\Resource_" + lang + ".xml");
            reader.XmlResolver = null;

            XmlDocument dom = new XmlDocument();
            dom.Load(reader);
            XmlNode root = dom.DocumentElement;
            // The Form's Name element must equal frmName exactly, because XPath equality is
            // case-sensitive. Controls listed under several Form elements with the same name are
            // merged into one table.
            XmlNodeList list = root.SelectNodes("Form[Name='" + frmName + "']/Controls/Control");

            foreach (XmlNode node in list)
            {
                try
                {
                    XmlNode nodeName = node.SelectSingleNode("@name");
                    XmlNode nodeText = node.SelectSingleNode("@text");
                    if (nodeName != null)
                    {
                        // Keys are stored lower-cased so that lookups made with a control's
                        // lower-cased Name match regardless of the case used in the file.
                        // A name given twice keeps its last entry.
                        names[nodeName.InnerText.ToLower()] = nodeText.InnerText;
                    }

                }
                catch (FormatException e)
                {
                    // A FormatException from one entry is logged, and the entry is left out of the
                    // table.
                    Console.WriteLine(e.ToString());
                }
            }

            reader.Close();
            return names;
        }


        /// <summary>
        /// Applies the table from ReadResource to the form's direct children, to nested containers
        /// through GetSubControls, and to the form's own caption.
        /// </summary>
        public static void getNames(Form form, string lang)
        {
            // The language code picks Resource_<code>.xml or the fallback file.
            Hashtable table = ReadResource(form.Name, lang);

            Control.ControlCollection controls = form.Controls;
            try
            {
                // Acts as a guard. When the table has no entry for the form's own name, the
                // indexer returns null and ToString throws, and the catch below then skips the
                // whole form, so nothing on it is translated.
                table[form.Name.ToLower()].ToString();

                foreach (Control c in controls)
                {
                    System.Console.WriteLine(c.GetType().ToString());
                    // Types are compared exactly, so classes derived from these containers, such
                    // as FlowLayoutPanel derived from Panel, are not descended into.
                    if (c.GetType() == typeof(TabPage)) GetSubControls(c.Controls, table);
                    if (c.GetType() == typeof(TabControl)) GetSubControls(c.Controls, table);
                    if (c.GetType() == typeof(Panel)) GetSubControls(c.Controls, table);
                    if (c.GetType() == typeof(GroupBox)) GetSubControls(c.Controls, table);

                    // An exact ToolStrip match, so MenuStrip and StatusStrip, which derive from
                    // ToolStrip, are not handled by this branch.
                    if (c.GetType() == typeof(ToolStrip))
                    {
                        foreach (ToolStripItem item in ((ToolStrip)c).Items)
                        {
                            // Hidden toolbar items are skipped here, while GetSubControls still
                            // translates them. Available is the item's own setting, which holds
                            // before the form is shown, unlike Visible.
                            if (item.Available && table.Contains(item.Name.ToLower()))
                            {
                                // Only buttons and labels are changed. ToolStripStatusLabel
                                // derives from ToolStripLabel and is included, while other item
                                // kinds keep their text.
                                if (item is ToolStripButton)
                                {
                                    // An empty text in the file keeps the designer caption, and
                                    // an item without an entry keeps its own.
                                    item.Text = table[item.Name.ToLower()].ToString().Length > 0 ? (string)table[item.Name.ToLower()] : item.Text;
                                }
                                if (item is ToolStripLabel)
                                {
                                    item.Text = table[item.Name.ToLower()].ToString().Length > 0 ? (string)table[item.Name.ToLower()] : item.Text;
                                }
                            }
                        }
                    }

                    if (c.GetType() == typeof(DataGridView)) {
                        if (c is System.Windows.Forms.DataGridView)
                        {
                            string str = "";
                            for (int i = 0; i < ((System.Windows.Forms.DataGridView)c).ColumnCount; i++)
                            {
                                str = ((System.Windows.Forms.DataGridView)c).Columns[i].Name;
                                // A column without an entry keeps its header.
                                if (table.Contains(str.ToLower()))
                                    ((System.Windows.Forms.DataGridView)c).Columns[i].HeaderText = table[str.ToLower()].ToString().Length > 0 ? (string)table[str.ToLower()] : ((System.Windows.Forms.DataGridView)c).Columns[i].HeaderText;
                            }
                        }
                    }

                    // Containers and grids also get their own caption from the table, after their
                    // children have been handled.
                    if (table.Contains(c.Name.ToLower()))
                        c.Text = table[c.Name.ToLower()].ToString().Length > 0 ? (string)table[c.Name.ToLower()] : c.Text;
                }
               
                // The form caption is set last, so an exception raised inside the loop leaves it
                // unchanged.
                if (table.Contains(form.Name.ToLower()))
                   form.Text = table[form.Name.ToLower()].ToString().Length > 0 ?(string)table[form.Name.ToLower()]:form.Text;

            }
            catch (Exception e)
            {
                // The first exception ends the translation. Controls that were already set keep
                // their new text, and the rest keep their designer text.
                Console.WriteLine(e.ToString());
            }



        }

        /// <summary>
        /// Recursive counterpart of the loop in getNames, with the same exact type checks. The
        /// recursion depth follows the nesting of TabControl, TabPage, Panel and GroupBox.
        /// </summary>
        private static void GetSubControls(Control.ControlCollection controls, Hashtable table)
        {
            foreach (Control c in controls)
            {
                Console.WriteLine(c.GetType().ToString() + "-" + c.Name);
                if (c.GetType() == typeof(TabPage))
                {
                    // A tab page without an entry keeps its caption, and its controls are still
                    // translated.
                    if (table.Contains(c.Name.ToLower())) c.Text = table[c.Name.ToLower()].ToString().Length > 0 ? (string)table[c.Name.ToLower()] : c.Text;
                    GetSubControls(c.Controls, table);
                }

                // A TabControl's Controls are its TabPages, so this call reaches the TabPage
                // branch above for each page.
                if (c.GetType() == typeof(TabControl)) GetSubControls(c.Controls, table);
                if (c.GetType() == typeof(Panel)) GetSubControls(c.Controls, table);
                if (c.GetType() == typeof(GroupBox)) GetSubControls(c.Controls, table);
                if (table.Contains(c.Name.ToLower())) c.Text = table[c.Name.ToLower()].ToString().Length > 0 ? (string)table[c.Name.ToLower()] : c.Text;

                if (c.GetType() == typeof(ToolStrip))
                {

                    foreach (ToolStripItem item in ((ToolStrip)c).Items)
                    {
                        Console.WriteLine(item.Name);
                        // Unlike getNames, this branch checks neither Contains nor Available. An
                        // item without an entry gets null from the table, and ToString throws; the
                        // catch logs the message and leaves that item's text, and the loop goes on
                        // with the next item.
                        try
                        {
                            if (item is ToolStripButton)
                            {
                                Console.WriteLine("ToolStripButton-->" + item.Name.ToLower());
                                item.Text = table[item.Name.ToLower()].ToString().Length > 0 ? (string)table[item.Name.ToLower()] : item.Text;
                            }
                            if (item is ToolStripLabel)
                                item.Text = table[item.Name.ToLower()].ToString().Length > 0 ? (string)table[item.Name.ToLower()] : item.Text;
                            Console.WriteLine(item.Text);
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine(e.Message);
                        }

                    }
                }

                if (c.GetType() == typeof(DataGridView))
                {
                    if (c is System.Windows.Forms.DataGridView)
                    {
                        string str = "";
                        for (int i = 0; i < ((System.Windows.Forms.DataGridView)c).ColumnCount; i++)
                        {
                            str = ((System.Windows.Forms.DataGridView)c).Columns[i].Name;
                            Console.WriteLine(str);
                            // A column without an entry throws on the null lookup, and the empty
                            // catch keeps its header before the next column is tried.
                            try
                            {
                                ((System.Windows.Forms.DataGridView)c).Columns[i].HeaderText = table[str.ToLower()].ToString().Length > 0 ? (string)table[str.ToLower()] : ((System.Windows.Forms.DataGridView)c).Columns[i].HeaderText;
                            }
                            catch { }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Saves a copy of any existing Resource_&lt;lang&gt;.xml, then rewrites that file with one
        /// Form holding the form's caption and every control, toolbar item and grid column caption
        /// that this walk reaches.
        /// </summary>
        public static void setNames(Form form, string lang)
        {
            Control.ControlCollection controls = form.Controls;
            string name = "";
            string text = "";

            if (File.Exists("languages/Resource_" + lang + ".xml"))
            {
                // The copy's name adds an 18-digit timestamp, from the year down to
                // ten-thousandths of a second, before ".xml". For lang "DE" that gives Resource_DE
                // followed by the digits.
                File.Copy("languages/Resource_" + lang + ".xml","languages/Resource_" + lang + String.Format("{0:yyyyMMddHHmmssffff}",System.DateTime.Now) + ".xml");

            }

            // The writer creates or truncates the file, so the file ends up holding only this
            // form. The copy made above keeps the earlier contents.
            XmlTextWriter writer = new XmlTextWriter("languages/Resource_" + lang + ".xml", Encoding.UTF8);
            writer.Formatting = Formatting.Indented;
            writer.Indentation = 4;

            writer.WriteStartDocument();
            writer.WriteStartElement("Resource");
            writer.WriteStartElement("Form");
            writer.WriteElementString("Name", form.Name);
            writer.WriteStartElement("Controls");
            // The form's own entry comes first, under its lower-cased name. The Name element above
            // keeps the original case, and ReadResource matches on that case.
            WriteControlsToXml(form.Name.ToLower(), form.Text, writer);

            foreach (Control c in controls)
            {
                name = "";
                text = "";
                // The children of a container are written before the container's own entry.
                if (c.GetType() == typeof(TabPage)) SetSubControls(c.Controls, writer);
                if (c.GetType() == typeof(TabControl)) SetSubControls(c.Controls, writer);
                if (c.GetType() == typeof(Panel)) SetSubControls(c.Controls, writer);
                if (c.GetType() == typeof(GroupBox)) SetSubControls(c.Controls, writer);
                // Top-level names keep their case, while nested names are lower-cased. Lookups
                // still match because ReadResource lower-cases every key.
                WriteControlsToXml(c.Name, c.Text, writer);

                if (c.GetType() == typeof(DataGridView))
                {
                    if (c is System.Windows.Forms.DataGridView)
                    {
                        name = "";
                        text = "";
                        for (int i = 0; i < ((System.Windows.Forms.DataGridView)c).ColumnCount; i++)
                        {
                            name = ((System.Windows.Forms.DataGridView)c).Columns[i].Name;
                            text = ((System.Windows.Forms.DataGridView)c).Columns[i].HeaderText;
                            WriteControlsToXml(name, text, writer);
                        }

                    }

                }

                // Every item is written, separators included, whatever its kind, although getNames
                // only reads entries back into buttons and labels.
                if (c.GetType() == typeof(ToolStrip))
                {
                    name = "";
                    text = "";
                    for (int i = 0; i < ((System.Windows.Forms.ToolStrip)c).Items.Count; i++)
                    {
                        name = ((System.Windows.Forms.ToolStrip)c).Items[i].Name;
                        text = ((System.Windows.Forms.ToolStrip)c).Items[i].Text;
                        WriteControlsToXml(name, text, writer);

                    }

                }


            }
            // Closes Controls, Form and Resource, in that order.
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Close();

        }

        /// <summary>
        /// Writes one empty Control element carrying name and text attributes, which the writer
        /// escapes. It must be called while the Controls element is open.
        /// </summary>
        private static void WriteControlsToXml(string aName, string aText, XmlTextWriter writer)
        {
            writer.WriteStartElement("Control");
            writer.WriteAttributeString("name", aName);
            writer.WriteAttributeString("text", aText);
            writer.WriteEndElement();
        }



        /// <summary>
        /// Recursive counterpart of the loop in setNames. It follows the same exact type checks as
        /// GetSubControls, so the entries it writes cover the controls that GetSubControls
        /// translates.
        /// </summary>
        private static void SetSubControls(Control.ControlCollection controls, XmlTextWriter writer)
        {
            foreach (Control c in controls)
            {
                if (c.GetType() == typeof(TabPage)) SetSubControls(c.Controls, writer);
                if (c.GetType() == typeof(TabControl)) SetSubControls(c.Controls, writer);
                if (c.GetType() == typeof(Panel)) SetSubControls(c.Controls, writer);
                if (c.GetType() == typeof(GroupBox)) SetSubControls(c.Controls, writer);
                WriteControlsToXml(c.Name.ToLower(), c.Text, writer);

                if (c.GetType() == typeof(ToolStrip))
                {
                    for (int i = 0; i < ((ToolStrip)c).Items.Count; i++)
                    {
                        WriteControlsToXml(((ToolStrip)c).Items[i].Name, ((ToolStrip)c).Items[i].Text, writer);
                    }
                }

                if (c.GetType() == typeof(DataGridView))
                {
                    if (c is System.Windows.Forms.DataGridView)
                    {
                        for (int i = 0; i < ((System.Windows.Forms.DataGridView)c).ColumnCount; i++)
                        {
                            WriteControlsToXml(((System.Windows.Forms.DataGridView)c).Columns[i].Name, ((System.Windows.Forms.DataGridView)c).Columns[i].HeaderText, writer);
                        }

                    }

                }
            }

        }

    }
}
