// Office's part, played here: it takes the ribbon XML, loads it, calls the callbacks that the XML
// names by reflection, as Office calls them by name, and shows what they answer.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Microsoft.Office.Core;

namespace AddinRibbon.Example
{
    public class RibbonControl : IRibbonControl
    {
        public RibbonControl(string Id)
        {
            this.Id = Id;
        }

        public string Id { get; }
    }

    /// <summary>
    /// Invalidations are only recorded, since Show asks every callback afresh.
    /// </summary>
    public class Office : IRibbonUI
    {
        public readonly List<string> Invalidated = new List<string>();
        public readonly List<string> Errors = new List<string>();
        public string ActiveTab;
        private readonly Ribbon Ribbon;
        private readonly XElement Xml;
        private readonly bool IsWord;

        /// <summary>
        /// What Word's built-in command does once the add-in lets it run.
        /// </summary>
        public Action<string> BuiltInCommand;

        /// <summary>
        /// Only Word has the built-in mailings tab and mail-merge command that the XML names.
        /// </summary>
        public Office(Ribbon Ribbon, bool IsWord)
        {
            this.Ribbon = Ribbon;
            this.IsWord = IsWord;
            // The XML is always requested with the Word document ribbon id, whatever the host.
            // Word-only parts are filtered by IsWord in Show and Find.
            this.Xml = XElement.Parse(Ribbon.GetCustomUI("Microsoft.Word.Document"));
            // This runs last, so the Ribbon gets this Office only after Xml is set. The XML must
            // name onLoad, or the constructor throws.
            this.Call((string)this.Xml.Attribute("onLoad"), this);
        }

        public void Invalidate()
        {
            this.Invalidated.Add("*");
        }

        public void InvalidateControl(string ControlID)
        {
            this.Invalidated.Add(ControlID);
        }

        public void ActivateTabQ(string ControlID, string Namespace)
        {
            this.ActiveTab = Namespace + ":" + ControlID;
        }

        /// <summary>
        /// What Office does on a click: a toggle button gets the opposite of its pressed state, a
        /// repurposed command gets its cancel flag.
        /// </summary>
        public void Click(string Id)
        {
            XElement Control = this.Find(Id);
            if (Control == null)
            {
                Console.WriteLine("  no control " + Id);
                return;
            }
            IRibbonControl Clicked = new RibbonControl(Id);
            string Action = (string)Control.Attribute("onAction");
            try
            {
                if (Control.Name.LocalName == "toggleButton")
                {
                    // The callback gets the negation of what getPressed answers now. A missing
                    // getPressed fails, and the failure is reported.
                    this.Call(Action, Clicked, !(bool)this.Call((string)Control.Attribute("getPressed"), Clicked));
                }
                else if (Control.Name.LocalName == "command")
                {
                    // The array is passed as it is, so reflection copies a cancel flag that the
                    // callback writes by ref back into Arguments[1]. It starts as true, so a
                    // callback that leaves it alone cancels the built-in command.
                    object[] Arguments = { Clicked, true };
                    this.Call(Action, Arguments);
                    Console.WriteLine("  cancel the built-in command: " + Arguments[1]);
                    if (!(bool)Arguments[1])
                    {
                        this.BuiltInCommand?.Invoke(Id);
                    }
                }
                else
                {
                    this.Call(Action, Clicked);
                }
            }
            catch (Exception Error)
            {
                // Failures are reported and not rethrown, so a run of clicks goes on.
                this.Report(Action, Id, Error);
            }
        }

        /// <summary>
        /// The shown controls, group by group, as lines of text; nothing inside a group that is
        /// hidden is asked.
        /// </summary>
        public List<string> Show()
        {
            List<string> Lines = new List<string>();
            foreach (XElement Tab in this.Xml.Descendants(this.Xml.Name.Namespace + "tab"))
            {
                // Tabs named by idMso are built in and exist only in Word.
                if (Tab.Attribute("idMso") != null && !this.IsWord)
                {
                    continue;
                }
                Lines.Add("tab " + ((string)Tab.Attribute("label") ?? (string)Tab.Attribute("idMso")));
                foreach (XElement Group in Tab.Elements())
                {
                    this.ShowControl(Group, "  ", Lines);
                }
            }
            return Lines;
        }

        private void ShowControl(XElement Control, string Indent, List<string> Lines)
        {
            string Id = (string)Control.Attribute("id");
            // An element without an id is shown only through its children, at the same indent.
            if (Id == null)
            {
                foreach (XElement Child in Control.Elements())
                {
                    this.ShowControl(Child, Indent, Lines);
                }
                return;
            }
            // Only an explicit false hides a control; a missing or failing getVisible counts as
            // visible. A hidden control's children are never asked.
            if (this.Ask(Control, "getVisible") as bool? == false)
            {
                return;
            }
            // A static label wins over getLabel.
            string Line = Indent + Control.Name.LocalName + " " + Id + ": \"" + ((string)Control.Attribute("label") ?? this.Ask(Control, "getLabel")) + "\"";
            object Tip = this.Ask(Control, "getScreentip");
            Line += Tip != null ? " tip \"" + Tip + "\"" : "";
            // As with visibility, only an explicit false marks a control disabled.
            Line += this.Ask(Control, "getEnabled") as bool? == false ? " disabled" : "";
            Line += this.Ask(Control, "getPressed") as bool? == true ? " pressed" : "";
            Line += this.Ask(Control, "getImage") != null ? " image" : "";
            Lines.Add(Line);
            // Static children come first, then the entries of a dynamic menu.
            foreach (XElement Child in Control.Elements().Concat(this.Content(Control)))
            {
                this.ShowControl(Child, Indent + "  ", Lines);
            }
        }

        /// <summary>
        /// The entries of a dynamic menu, from its getContent callback.
        /// </summary>
        private IEnumerable<XElement> Content(XElement Control)
        {
            string Content = this.Ask(Control, "getContent") as string;
            // Null or empty content gives no entries; otherwise the children of the returned root
            // are the entries.
            return string.IsNullOrEmpty(Content) ? Enumerable.Empty<XElement>() : XElement.Parse(Content).Elements();
        }

        private XElement Find(string Id)
        {
            // Dynamic menus are searched too, which calls every getContent on each lookup. The
            // first match wins, and idMso counts only in Word.
            return this.Xml.Descendants().Concat(this.Xml.Descendants().SelectMany(this.Content))
                .FirstOrDefault(Control => (string)Control.Attribute("id") == Id || (this.IsWord && (string)Control.Attribute("idMso") == Id));
        }

        private object Ask(XElement Control, string Attribute)
        {
            string Callback = (string)Control.Attribute(Attribute);
            if (Callback == null)
            {
                return null;
            }
            try
            {
                // Only the id attribute reaches the callback, so a control named by idMso alone
                // gets a null Id.
                return this.Call(Callback, new RibbonControl((string)Control.Attribute("id")));
            }
            catch (Exception Error)
            {
                this.Report(Callback, (string)Control.Attribute("id"), Error);
                return null;
            }
        }

        private object Call(string Callback, params object[] Arguments)
        {
            try
            {
                // Each callback name must match exactly one public method of Ribbon.
                return this.Ribbon.GetType().GetMethod(Callback).Invoke(this.Ribbon, Arguments);
            }
            catch (TargetInvocationException Error)
            {
                // Unwraps the reflection wrapper, so Report names the callback's own exception.
                throw Error.InnerException;
            }
        }

        /// <summary>
        /// As Office reports an add-in's errors: the run goes on.
        /// </summary>
        private void Report(string Callback, string Id, Exception Error)
        {
            string Message = Callback + "(" + Id + ") failed: " + Error.GetType().Name + ": " + Error.Message;
            this.Errors.Add(Message);
            Console.WriteLine("  office: " + Message);
        }
    }
}
