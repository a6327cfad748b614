using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using System.Xml;
using System.Windows.Forms;

using Font = System.Drawing.Font;
using DORDANOR;
using DORDANOR.data;
using DORDANOR.data.files.helpers;
using DORDANOR.data.registry;
using DialogResult = System.Windows.Forms.DialogResult;
using Color = System.Drawing.Color;
using Application = System.Windows.Forms.Application;
using TreeNode = System.Windows.Forms.TreeNode;

using DORDANOR.forms;
using DORDANOR.visualize.components.framework;

namespace DORDANOR.data.course.items {
/// <summary>
/// Tree node of a course; links to parent and siblings are kept by hand and identity is the page
/// number alone, so two nodes with the same pageNum count as equal and share a hash code.
/// </summary>
[System.Diagnostics.DebuggerDisplay("Name={name}, PageNum={_pageNum}")]
public class ItemNode: IEquatable<ItemNode> {

    /// <summary>
    /// Tracks whether any property setter changed a value; created in the constructor, so every
    /// setter depends on the constructor having run.
    /// </summary>
    private PropertyHelper prop;

    protected ItemNodeList _nodes;
    protected int _pageNum;
    protected string _name;
    protected ITEM_TYPE _type;
    protected int _subtypeId;
    protected bool _disabled;
    protected string _keywords;
    protected string _partOfSpeech;
    protected int _frequency;
    /// <summary>
    /// IDs of the subsets on which the items belong.
    /// </summary>
    protected int[] _subsetNums;

    // public properties
    public ItemNode Parent;
    public ItemNode FirstNode;
    public ItemNode LastNode;
    public ItemNode NextNode;
    public ItemNode PrevNode;


    // helpers
    public bool changed {
        get {
            return prop.changed;
        } set {
            prop.changed= value;
        }
    }

    #region Other properties

    /// <summary>
    /// ID of the page.
    /// </summary>
    public int pageNum {
        get { return _pageNum; }
        set { prop.set(ref _pageNum, value); }
    }

    /// <summary>
    /// Title of the page.
    /// </summary>
    public string name {
        get { return _name; }
        set {
            string val= XmlHelper.unescapeEntities(value);
            prop.set(ref _name, val);
        }
    }

    /// <summary>
    /// Type of the element.
    /// </summary>
    public ITEM_TYPE type {
        get { return _type; }
        set {
            // Marks the node changed only when the value differs, so assigning the same type again
            // leaves the changed flag untouched.
            if (_type != value) {
                changed= true;
            }
            _type= value;
        }
    }

    /// <summary>
    /// Subtype ID of the element.
    /// </summary>
    public int subtypeId {
        get { return _subtypeId; }
        set {
            if (_subtypeId != value) {
                changed= true;
            }
            _subtypeId= value;
        }
    }

    /// <summary>
    /// Disables the element for learning, testing and finds/replaces.
    /// </summary>
    public bool disabled {
        get { return _disabled; }
        set { prop.set(ref _disabled, value); }
    }

    /// <summary>
    /// Keywords string.
    /// </summary>
    public string keywords {
        get { return _keywords; }
        set { prop.set(ref _keywords, value); }
    }

    /// <summary>
    /// Part of speech string.
    /// </summary>
    public string partOfSpeech {
        get { return _partOfSpeech; }
        set { prop.set(ref _partOfSpeech, value); }
    }

    /// <summary>
    /// Frequency.
    /// </summary>
    public int frequency {
        get { return _frequency; }
        set { prop.set(ref _frequency, value); }
    }

    /// <summary>
    /// IDs of the subsets on which the items belong separated with commas.
    /// <para>XML attribute name is 'subsets'</para>
    /// </summary>
    public int[] Subsets {
        get { return _subsetNums; }
        set {
            if (_subsetNums != value) {
                changed= true;
            }
            _subsetNums= value;
        }
    }

    #endregion

    // helpers
    public bool hasChildren {
        get { return Nodes.Count > 0; }
    }

    public bool isExam {
        get { return ItemType.isExam(type); }
    }

    public bool hasAnswer {
        get { return ItemType.hasAnswer(type); }
    }

    public ItemNode() {
        Parent = null;
        _nodes = new ItemNodeList(this);
        prop = new PropertyHelper();
    }

    /// <summary>
    /// Copies field values but not Parent, sibling links or children, so the copy starts detached
    /// with an empty child list; the subset array is shared with the prototype, not copied.
    /// </summary>
    public ItemNode(ItemNode prototype) : this() {
        // copy all properties, except Parent
        _pageNum = prototype._pageNum;
        _name = prototype._name;
        _type = prototype._type;
        _subtypeId = prototype._subtypeId;
        _disabled = prototype._disabled;
        _keywords = prototype._keywords;
        _partOfSpeech = prototype.partOfSpeech;
        _frequency = prototype._frequency;
        _subsetNums = prototype._subsetNums;
    }

    /// <summary>
    /// Resets every field to the defaults of a new page; Load calls it first so that optional
    /// attributes missing from the XML fall back to these values.
    /// </summary>
    public void Init() {
        _pageNum = 0;
        _name = Txt.get("item.new");
        _type = ITEM_TYPE.EXERCISE_REPEATIBLE;
        _subtypeId = 0;
        _disabled = false;
        _keywords = null;
        _partOfSpeech = null;
        _frequency = 0;
        _subsetNums = new int[] {};
    }

    /// <summary>
    /// Auto-prepares the element name by stripping all html tags, escaping.
    /// </summary>
    /// <param name="newName">The name.</param>
    /// <returns>True if the element was named manually.</returns>
    public bool AutoPrepareName(string newName) {
        // Renames only while the title still equals the default new-item text, so a title set by
        // hand is never overwritten.
        if (_name == Txt.get("item.new") && newName.Length > 0) {
            // strip all tags
            newName= XmlHelper.unescapeEntities(newName);
            // Entities are decoded before the tags are stripped and encoded again afterwards, so
            // the 32-character limit counts visible characters, not entity text.
            newName= Txt.getFirstNChars(XmlHelper.stripHtml(newName), 32);
            newName= XmlHelper.escapeEntities(newName);
            // escape all new lines
            newName= newName.Replace("\r\n", " ").Trim();
            // if there is something left, use it
            if (newName.Length > 0) {
                _name= newName;
            }
            // Returns true even if nothing was left after stripping and the default name was kept.
            return true;
        }
        return false;
    }

    /// <summary>
    /// Checks if element is member of subset with particular subset ID.
    /// </summary>
    /// <param name="subsetId">Subset ID.</param>
    /// <returns>True if element is member of subset with particular ID.</returns>
    public bool InSubset(int subsetId) {
        // Throws if _subsetNums is null; Init and Load always set it to an array, but the Subsets
        // setter accepts null.
        foreach (int id in _subsetNums) {
            if (id == subsetId) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Fills in the element with data from the <see cref="XmlReader"/>.
    /// </summary>
    /// <param name="reader">Reader positioned to move back to the element.</param>
    public void Load(XmlReader reader) {
        Init();

        // retrieve the attributes
        _pageNum = int.Parse(reader.GetAttribute("id"));
        _type = ItemType.FromString(reader.GetAttribute("type"));

        // OPT: subtype
        string val= reader.GetAttribute("subtype");
        if (val != null) {
            _subtypeId= XmlConvert.ToInt32(val);
        }

        // OPT: disabled
        val= reader.GetAttribute("disabled");
        if (val != null) {
            _disabled= XmlConvert.ToBoolean(val);
        }

        _name= reader.GetAttribute("name").Trim();

        // OPT: keywords
        _keywords= reader.GetAttribute("keywords");

        // OPT: partOfSpeech
        _partOfSpeech= reader.GetAttribute("partOfSpeech");

        // OPT: frequency
        val= reader.GetAttribute("frequency");
        if (val != null) {
            _frequency= XmlConvert.ToInt32(val);
        }

        // OPT: subsets
        val= reader.GetAttribute("subsets");
        // Subset entries that are not integers are skipped silently; for example "3,,x,7" gives
        // {3, 7}.
        if (val != null) {
            int num;
            List<int> ids= new List<int>();
            foreach (string sub in val.Split(new char[] { ',' },
                        StringSplitOptions.RemoveEmptyEntries)) {
                if (int.TryParse(sub, out num)) {
                    ids.Add(num);
                }
            }
            _subsetNums= ids.ToArray();
        }
    }

    /// <summary>
    /// Writes the children of this node, not the node itself, so calling it on the root writes the
    /// whole tree below it; each child recurses before its end tag is written so that nesting in
    /// the XML matches the tree.
    /// </summary>
    protected void Save(XmlTextWriter xml, ItemNodeRoot root) {
        foreach (ItemNode it in Nodes) {
            xml.WriteStartElement("element");
            xml.WriteAttributeString("id", XmlConvert.ToString(it.pageNum));
            xml.WriteAttributeString("type", ItemType.ToString(it.type));
            // Optional attributes are written only when they differ from the Init defaults, so
            // Load gets the same values back from their absence.
            if (it.subtypeId > 0) {
                xml.WriteAttributeString("subtype", XmlConvert.ToString(it.subtypeId));
            }
            xml.WriteAttributeString("name", it.name);
            if (it.disabled) {
                xml.WriteAttributeString("disabled", XmlConvert.ToString(true));
            }
            // OPT: keywords
            if (!string.IsNullOrEmpty(it.keywords)) {
                xml.WriteAttributeString("keywords", it.keywords);
            }
            // OPT: partOfSpeech
            if (!string.IsNullOrEmpty(it.partOfSpeech)) {
                xml.WriteAttributeString("partOfSpeech", it.partOfSpeech);
            }
            // OPT: frequency
            if (it._frequency > 0) {
                xml.WriteAttributeString("frequency", XmlConvert.ToString(it._frequency));
            }
            // OPT: subsets
            if (it._subsetNums != null && it._subsetNums.Length > 0) {
                // Subset IDs are passed through the root's CheckSubsets before they are written
                // rather than written as stored.
                xml.WriteAttributeString("subsets",
                        root.CheckSubsets(it._subsetNums));
            }
            // iteratively save the children
            it.Save(xml, root);
            xml.WriteEndElement();
        }
    }

    // properties
    public ItemNodeList Nodes {
        get { return _nodes; }
    }

    /// <summary>
    /// Depth of the element.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(
            System.Diagnostics.DebuggerBrowsableState.Never)]
    public int Depth {
        get {
            ItemNode parentItem = this;
            int depth= 0;
            // The root has depth 0; every step up through Parent adds one.
            while (parentItem.Parent != null) {
                parentItem = parentItem.Parent;
                depth++;
            }
            return depth;
        }
    }

    /// <summary>
    /// Finds the node by specified item Id.
    /// </summary>
    /// <param name="itemId">Element ID.</param>
    /// <returns>Found element or null.</returns>
    public ItemNode FindNode(int itemId) {
        // Zero and negative IDs are never searched; 0 is the page number a fresh node gets from
        // Init.
        if (itemId <= 0) {
            return null;
        }
        // The search starts at this node and also walks its following siblings, not only its
        // descendants.
        return FindNode(this, itemId);
    }

    /// <summary>
    /// Recursivelly search for the node among the siblings and their children.
    /// </summary>
    /// <returns>Found node.</returns>
    private ItemNode FindNode(ItemNode ti, int itemId) {
        // Depth-first in display order: a node is tested before its children, and its children
        // before its next sibling.
        while (ti != null) {
            if (ti.pageNum == itemId) {
                return ti;
            }
            if (ti.Nodes.Count > 0) {
                ItemNode found= FindNode(ti.FirstNode, itemId);
                if (found != null) {
                    return found;
                }
            }
            ti = ti.NextNode;
        }
        return null;
    }

    /// <summary>
    /// Finds the next item in the tree which is enabled. Does not change
    /// the selection.
    /// </summary>
    /// <returns>Next enabled element or null if none found.</returns>
    public ItemNode NextEnabled() {
        // Steps forward in display order (first child, else next sibling, else the next sibling of
        // the nearest ancestor that has one) and skips disabled nodes; returns null past the last
        // node.
        ItemNode ti= this;
        do {
            // check if the item has children or not
            if (ti.Nodes.Count > 0) {
                ti = ti.FirstNode;
            } else {
                // if there is next node, move to it
                if (ti.NextNode != null) {
                    ti = ti.NextNode;
                } else {
                    // Climbs past ancestors that are last among their siblings; if it reaches the
                    // root, there is nothing after this node.
                    while (ti.Parent != null && ti.Parent.NextNode == null) {
                        ti = ti.Parent;
                    }
                    // step up and move
                    if (ti.Parent != null) {
                        ti = ti.Parent.NextNode;
                    }
                    else {
                        ti = null;
                    }
                }
            }
        } while (ti != null && ti.disabled);
        return ti;
    }

    /// <summary>
    /// Finds the previous item in the tree which is enabled. Does not change
    /// the selection.
    /// </summary>
    /// <returns>Previous enabled element or null if none found.</returns>
    public ItemNode PrevEnabled() {
        ItemNode ti= this;
        // Steps back in display order; the previous sibling's deepest last descendant comes
        // directly before this node, otherwise the parent does.
        do {
            // check if the item has children or not. if there is children take the last of them,
            // since they are displayed above in tree
            if (ti.PrevNode != null) {
                ti= ti.PrevNode;
                while (ti.Nodes.Count > 0) {
                    ti= ti.LastNode;
                }
            } else {
                ti= ti.Parent;
            }
        } while (ti != null && ti.disabled);
        return ti;
    }

    /// <summary>
    /// Removes all the children of the item.
    /// </summary>
    public void Clear() {
        if (_nodes != null) {
            _nodes.Clear();
        }
        // root cannot contain nodes directly
        if (Parent != null) {
            _nodes= null;
            Parent= null;
        } else {
            _nodes= new ItemNodeList(this);
        }
    }

    /// <summary>
    /// Detaches the element from its surroundings.
    /// </summary>
    /// <param name="leaveChildren">if false removes the children</param>
    public void Detach(bool leaveChildren) {
        // Parent's first and last links are fixed before the sibling links are cleared, because
        // they are computed from PrevNode and NextNode.
        if (Parent != null) {
            if (Parent.FirstNode == this) {
                Parent.FirstNode = NextNode;
            }
            if (Parent.LastNode == this) {
                Parent.LastNode = PrevNode;
            }
        }

        // set next and previous nodes correctly
        if (NextNode != null) {
            NextNode.PrevNode = PrevNode;
        }
        if (PrevNode != null) {
            PrevNode.NextNode = NextNode;
        }

        // clear the remaining references
        PrevNode = null;
        NextNode = null;
        Parent = null;

        // if removing the tree node directly, remove the children too
        if (!leaveChildren) {
            FirstNode = null;
            LastNode = null;
            // Only resets the count and end links; the children's own Parent links are left
            // unchanged.
            Nodes.Count = 0;
        }
    }

    /// <summary>
    /// Returns a detached ID-identical clone of the element.
    /// <para>Inserts the cloned element at the same position
    /// as the original one.</para>
    /// </summary>
    public ItemNode Clone() {
        // Requires a parent, so it cannot be used on the root. The original is taken out of the
        // tree and the copy goes into its index; Add is used when that index is now past the end.
        int order= Parent.Nodes.IndexOf(this);
        ItemNode parent= Parent;
        parent.Nodes.Remove(this);
        // The copy has the same pageNum, so it is equal to the original under Equals.
        ItemNode clone= new ItemNode(this);
        if (parent.Nodes.Count > order) {
            parent.Nodes.Insert(order, clone);
        } else {
            parent.Nodes.Add(clone);
        }
        return clone;
    }

    public void Remove() {
        if (Parent != null) {
            Parent.Nodes.Remove(this);
        }
        Clear();
    }

    // items processing
    /// <summary>
    /// Creates a TreeNode for the element.
    /// </summary>
    /// <returns>TreeNode matching the node in the course structure.</returns>
    public virtual System.Windows.Forms.TreeNode CreateTreeNode() {
        // These are image indices into the tree's image list; values for each type come in pairs
        // with the selected icon one higher, and 48/49 are used for any type not listed below.
        int iconSelected= 49;
        int icon= 48;

        switch (type) {
            case ITEM_TYPE.EXERCISE_REPEATIBLE:
                if (!disabled) {
                    icon = 16;
                    iconSelected = 17;
                }
                else {
                    icon = 18;
                    iconSelected = 19;
                }
                break;

            case ITEM_TYPE.EXERCISE_ONCE:
                if (disabled) {
                    icon = 22;
                    iconSelected = 23;
                }
                else {
                    icon = 20;
                    iconSelected = 21;
                }
                break;

            case ITEM_TYPE.PRESENTATION:
                if (disabled) {
                    if (hasChildren) {
                        icon = 10;
                        iconSelected = 11;
                    }
                    else {
                        icon = 14;
                        iconSelected = 15;
                    }
                }
                else {
                    if (hasChildren) {
                        icon = 8;
                        iconSelected = 9;
                    }
                    else {
                        icon = 12;
                        iconSelected = 13;
                    }
                }
                break;

            case ITEM_TYPE.EXAM_DEFINITION:
            case ITEM_TYPE.EXAM_GROUP:
                if (!disabled) {
                    icon = 24;
                    iconSelected = 25;
                }
                else {
                    icon = 26;
                    iconSelected = 27;
                }
                break;

            case ITEM_TYPE.EXAM_TEST:
                if (!disabled) {
                    icon = 44;
                    iconSelected = 45;
                }
                else {
                    icon = 46;
                    iconSelected = 47;
                }
                break;

            case ITEM_TYPE.EXAM_PRESENTATION:
                if (!disabled) {
                    if (hasChildren) {
                        icon = 32;
                        iconSelected = 33;
                    }
                    else {
                        icon = 40;
                        iconSelected = 41;
                    }
                }
                else {
                    if (hasChildren) {
                        icon = 34;
                        iconSelected = 35;
                    }
                    else {
                        icon = 42;
                        iconSelected = 43;
                    }
                }
                break;
        }

        // This is the node, where the pageNum is named
        string text= XmlHelper.unescapeEntities(name);
        TreeNode result= new TreeNode(text, icon, iconSelected);
        result.Tag = pageNum;

        // if we have children, add dummy node before
        if (hasChildren) {
            result.Nodes.Add("?");
        }
        return result;
    }

    /// <summary>
    /// Finds the pattern in the element content (question, answer and command),
    /// case sensitively or insensitively depending on the passed parameter.
    /// Optionally searches also the title, chapter and lesson names.
    /// </summary>
    /// <param name="it">Body of the element to be loaded and searched.</param>
    /// <param name="pattern">Pattern to search for.</param>
    /// <param name="caseSensitive">Whether the search is case sensitive.</param>
    /// <param name="searchOther">Whether to search the title, chapter and lesson too.</param>
    /// <returns>List of found occurences.</returns>
    public List<Found> FindItemText(ItemBody it, string pattern,
            bool caseSensitive, bool searchOther) {
        List<Found> result= new List<Found>();
        RegexOptions opts= caseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase;

        ItemBody body= it;
        // Loads the body of this page into the passed object, so its previous content is
        // overwritten.
        body.load(pageNum);

        // create dummy document and append the body part (question+answer+commands)
        XmlDocument parent= new XmlDocument();
        parent.LoadXml("<root/>");
        XmlDocumentFragment fragment= parent.CreateDocumentFragment();

        fragment.InnerXml = body.question;
        parent.DocumentElement.AppendChild(fragment);
        fragment.InnerXml = body.answer;
        parent.DocumentElement.AppendChild(fragment);
        fragment.InnerXml = body.command;
        parent.DocumentElement.AppendChild(fragment);

        // descend to all child nodes
        foreach (XmlNode node in parent.ChildNodes) {
            result.AddRange(FindTextInNode(node, pattern, opts));
        }

        // find in other element title, description and lesson
        if (searchOther) {
            // The pattern is a regular expression, not plain text, and is tested against the
            // escaped title.
            if (Regex.IsMatch(_name, pattern, opts)) {
                result.Add(new Found(this, PLACE.TITLE));
            }
            if (Regex.IsMatch(body.chapter, pattern, opts)) {
                result.Add(new Found(this, PLACE.CHAPTER_NAME));
            }
            if (Regex.IsMatch(body.lesson, pattern, opts)) {
                result.Add(new Found(this, PLACE.LESSON_NAME));
            }
        }
        return result;
    }

    /// <summary>
    /// Recursively find in passed node for specified text.
    /// </summary>
    private List<Found> FindTextInNode(XmlNode parent, string pattern,
            RegexOptions opts) {

        AnyComponent comp;
        List<Found> result= new List<Found>();

        foreach (XmlNode node in parent.ChildNodes) {
            switch (node.NodeType) {
            case System.Xml.XmlNodeType.Element:
                // Elements that the factory recognises as components search their own content and
                // are not descended into; only unknown elements are searched child by child.
                comp = ComponentFactory.create(node);
                if (comp != null) {
                    if (comp.FindText(pattern, opts)) {
                        result.Add(new Found(this, PLACE.COMPONENT, comp.tag));
                    }
                    comp = null;
                } else if (node.HasChildNodes) {
                    result.AddRange(FindTextInNode(node, pattern, opts));
                }
                break;

            case System.Xml.XmlNodeType.Attribute:
                break;

            case System.Xml.XmlNodeType.Text:
            case System.Xml.XmlNodeType.Whitespace:
                if (Regex.IsMatch(node.Value, pattern, opts)) {
                    result.Add(new Found(this, PLACE.PLAIN_TEXT));
                }
                break;
            }
        }
        return result;
    }

    #region IEquatable<ItemNode> Members
    public bool Equals(ItemNode other) {
        // Throws when other is null, unlike the object overload.
        return pageNum.Equals(other.pageNum);
    }

    public override bool Equals(Object other) {
        ItemNode node= other as ItemNode;
        return node != null && pageNum.Equals(node.pageNum);
    }

    public override int GetHashCode() {
        return pageNum.GetHashCode();
    }
    #endregion
}

}
