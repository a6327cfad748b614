/*
 * Keeps the template families and template groups read from storage, and mirrors them into the
 * host's template tree and drop-down list. `load` fills a dictionary of families keyed by numeric
 * id and a list of groups. When the host is not editable, families are stored as null placeholders
 * and loaded only when the tree, strip, selection or enumerator needs them. `selectFamily`,
 * `selectGroup` and the enumerator set the shared current family and group. The add, move and
 * delete operations act on that selection and then save, delete or rebuild.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using DORDANOR.data.files;
using DORDANOR.visualize.interfaces;

namespace DORDANOR.data.template {
	public class
	TemplateCollection : IEnumerable<TemplateFamily> {
		private Storage storage;

		/// <summary>
		/// Keyed by family id; the value is null for a family not yet loaded, which `loadedFamily`,
		/// `selectFamily` and the enumerator then load on demand.
		/// </summary>
		private Dictionary<int,   TemplateFamily> templates;
		private List<TemplateGroup> groups;
		/// <summary>
		/// Scratch variable, written only by the group loop in `load`.
		/// </summary>
		private TemplateGroup tg;

		private IVisualizerHost host;

		private TemplateFamily _family;
		private TemplateGroup _group;

		public TemplateFamily family { get {
			if (_family == null) return null;
			else return _family;
		} set { _family = value; }}

		/// <summary>
		/// Never returns null: with no group selected it returns a newly constructed TemplateGroup
		/// that is not stored, so edits to it are not kept.
		/// </summary>
		public TemplateGroup group { get {
			if (_group == null) return new TemplateGroup();
			else return _group;
		} set { _group = value; }}

		public List<TemplateGroup> groupList { get { return groups; }}

		/// <summary>
		/// A fresh copy of the dictionary values, so it can hold null entries for families that are
		/// not loaded yet.
		/// </summary>
		public List<TemplateFamily> familyList { get {
			return new List<TemplateFamily>(templates.Values);
		}}

		public TemplateCollection(IVisualizerHost host, Storage stor) {
			this.storage = stor;
			this.templates = new Dictionary<int, TemplateFamily>();
			this.groups = new List<TemplateGroup>();
			this.host = host;
		}

		//// Datenbasis - Laden und Cachen ////

		public void
		load() {
			TemplateFamily tf;

			// Templates laden //

			string[] files = storage.listDirs("template");
			templates.Clear();

			foreach (string path in files) {
				// The id is the five characters starting at index 8 of the path, so characters
				// "00012" there give 12; non-numeric text throws FormatException and leaves the
				// dictionary partly filled.
				int id = Int32.Parse(path.Substring(8, 5));
				if (id <= 0) continue;

				// Ids of zero or below are skipped, and for a repeated id only the first entry is
				// kept.
				if (templates.ContainsKey(id)) continue;

				// An editable host loads every family up front; otherwise only a null placeholder
				// is stored.
				if (host.Editable) {
					tf = new TemplateFamily(storage);
					tf.load(id);
					templates.Add(id, tf);
				} else {
					templates.Add(id, null);
				}
			}

			// Gruppen laden //

			files = storage.listFiles("templategroup", true);
			groups.Clear();
			groups.Capacity = files.Length;

			foreach (string path in files) {
				// Drops the first 13 and the last 4 characters of the path, so a 20-character path
				// parses characters 13 to 15 as the id.
				int id = Int32.Parse(path.Substring(13, path.Length-17));
				if (id <= 0) continue;

				tg = new TemplateGroup(storage);
				tg.loadXml(id);
				groups.Add(tg);
			}
		}

		//// Formulardaten aktualisieren ////

		public void
		rebuildTree() {
			TreeView tree = host.TreeTemplate;
			// Every id that gets placed under a group is removed from this copy, so whatever is
			// left goes under the "unassigned" node.
			List<int> list = new List<int>(templates.Keys);

			// A missing tree returns here, before `rebuildStrip` is reached.
			if (tree == null) return;

			tree.BeginUpdate();
			tree.Nodes.Clear();

			// Gruppen-Einträge setzen //
			TreeNode n1, n2;
			foreach (TemplateGroup g in groups) {
				// Group nodes use images 4/5 and carry their string id as Tag, while family nodes
				// use 12/13 and carry an int id; `selectNodeInTree` depends on these Tag types.
				n1 = new TreeNode(g.name, 4, 5);
				n1.Tag = g.id;

				n2 = tree.Nodes[tree.Nodes.Add(n1)];
				// A family listed in several groups appears under each of them; the second
				// `Remove` finds nothing and does nothing.
				foreach (int id in templates.Keys) {
					if (g.families.Contains(id)) {
						TemplateFamily f = loadedFamily(id);

						n1 = new TreeNode(f.name, 12, 13);
						n1.Tag = f.id;
						n1.ContextMenuStrip = host.CtxMenuTreeTemplate;

						n2.Nodes.Add(n1);
						list.Remove(f.id);
					}
				}
			}

			// Einträge ohne Gruppe setzen //
			n1 = new TreeNode(Txt.get("template.unassigned"), 4, 5);
			// Added last and without a Tag; `selectNodeInTree` finds unassigned families by taking
			// the last root node.
			n2 = tree.Nodes[tree.Nodes.Add(n1)];

			foreach (int id in list) {
				TemplateFamily f = loadedFamily(id);

				n1 = new TreeNode(f.name, 12, 13);
				n1.Tag = f.id;
				n1.ContextMenuStrip = host.CtxMenuTreeTemplate;

				n2.Nodes.Add(n1);
			}

			tree.EndUpdate();

			rebuildStrip();
		}

		/// <summary>
		/// The cached family, or, where a non-editable load left only its id, the family loaded
		/// from storage without caching it.
		/// </summary>
		private TemplateFamily
		loadedFamily(int id) {
			TemplateFamily f = templates[id];
			if (f == null) { f = new TemplateFamily(storage); f.load(id); }
			return f;
		}

		public void
		rebuildStrip() {
			ToolStripMenuItem t, g;
			List<ToolStripMenuItem> ts = new List<ToolStripMenuItem>();
			// Same split as in the tree: ids left in this list after the group loop are listed as
			// unassigned.
			List<int> list = new List<int>(templates.Keys);

			host.ClearTemplateDropList();

			// Gruppen-Einträge setzen //
			foreach (TemplateGroup tg in groups) {
				ts.Clear();
				g = new ToolStripMenuItem(tg.name);
				g.Tag = tg.id;

				ts.Add(g);
				// The group header is added as a top-level item, and its families are then added
				// under it at the second call.
				host.AddTemplateDropList(ts.ToArray(), null);

				ts.Clear();
				foreach (int id in templates.Keys) {
					if (tg.families.Contains(id)) {
						TemplateFamily f = loadedFamily(id);
						list.Remove(f.id);

						t = new ToolStripMenuItem(f.name);
						t.Tag = f.id;

						ts.Add(t);
					}
				}
				host.AddTemplateDropList(ts.ToArray(), g);
			}

			// Einträge ohne Gruppe setzen //
			ts.Clear();
			g = new ToolStripMenuItem(Txt.get("template.unassigned"));
			ts.Add(g);
			host.AddTemplateDropList(ts.ToArray(), null);

			ts.Clear();
			foreach (int id in list) {
				TemplateFamily f = loadedFamily(id);

				t = new ToolStripMenuItem(f.name);
				t.Tag = f.id;
				ts.Add(t);
			}
			host.AddTemplateDropList(ts.ToArray(), g);
		}

		//// Pflegefunktion - Auswahl templates ////

		public void
		selectNodeInTree(int family, String group) {
			TreeView tree = host.TreeTemplate;

			// An empty group name means the family is looked up under the last root node, which is
			// the unassigned one.
			if (group == "") {
				tree.Nodes[(tree.Nodes.Count-1)].Expand();
				foreach (TreeNode t1 in tree.Nodes[(tree.Nodes.Count-1)].Nodes) {
					if ((int) t1.Tag == family){
						tree.SelectedNode = t1;
						break;
					}
				}
			} else {
				foreach (TreeNode t0 in tree.Nodes) {
					if ((string) t0.Tag == group) {
						t0.Expand();
						foreach (TreeNode t1 in t0.Nodes) {
							if ((int) t1.Tag == family) {
								tree.SelectedNode = t1;
								// This break only leaves the inner loop; the break below stops the
								// scan of the groups.
								break;
							}
						}
						break;
					}
				}
			}
		}

		public void
		selectNodeInTree(int family) {
			string group = "";
			// The first group that lists the family wins; if none does, the empty string selects
			// the unassigned node.
			foreach (TemplateGroup g in groups) {
				if (g.families.Contains(family)) {
					group = g.id;
					break;
				}
			}

			selectNodeInTree(family, group);
		}

		public void
		selectFamily(int id) {
			// Cleared first, so if a load throws, no family stays selected.
			_family = null;
			TemplateFamily f;

			// A negative id loads the default file without caching it, and 0 gives an empty family
			// that is neither loaded nor cached. A positive id that is missing or a placeholder is
			// loaded and cached. A cached family is reloaded from storage only when the host is
			// editable.
			if (id >= 0) {
				if (!templates.TryGetValue(id, out f)) f = null;

				if (f == null) {
					f = new TemplateFamily(storage);
					if (id > 0) {
						f.load(id);
						templates[id] = f;
					}
				} else if (host.Editable) f.load(id);
			} else {
				f = new TemplateFamily(storage);
				f.load("defTmpl.xml");
			}
			f.selectFirstDefined();
			_family = f;
		}

		public void
		selectGroup(String id) {
			// An unknown id leaves `_group` null, and the `group` getter then returns an empty
			// group.
			_group = null;
			foreach (TemplateGroup t in groups) {
				if (t.id == id) {
					_group = t;
					break;
				}
			}
		}

		//// Pflegefunktion - hinzufügen / löschen ////

		public String
		createTemplateGroup() {
			TemplateGroup gr = new TemplateGroup(storage);
			gr.id = getNextFreeGroupId();
			gr.changed = true;
			// Written to storage before it is added to the list.
			gr.saveXml();
			groups.Add(gr);

			return gr.id;
		}

		public void
		addFillToAllTemplates(String fill) {
			// Needs `_group` to be set, since `selectGroup` leaves it null for an unknown id. Each
			// `selectFamily` call replaces `_family`, so afterwards the last family of the group
			// is selected.
			foreach (int fam in _group.families) {
				selectFamily(fam);
				if (_family != null) {
					_family.fill = fill;
					_family.changed = true;
					_family.save();
				}
			}
		}

		public void
		addFillToAllTemplates(String fill, String groupId) {
			selectGroup(groupId);
			addFillToAllTemplates(fill);
		}

		public void
		deleteTemplateGroup() {
			// The filename is read before Dispose; the group leaves the list before its file is
			// deleted.
			string path = _group.filename;
			groups.Remove(_group);
			_group.Dispose();
			storage.delete(path);
		}

		private String
		getNextFreeGroupId() {
			int id = 0;
			String name; int n;

			foreach (TemplateGroup t in groups) {
				name = t.id;
				// Group ids take the form "tgr" plus a number; for "tgr2" and "tgr7" the result is
				// "tgr8", and with no groups it is "tgr1". Gaps are not reused.
				n = Int32.Parse(name.Substring(3));

				if (n > id) {
					id = n;
				}
			}

			id++; name = "tgr"+id;
			return name;
		}

		public int
		createTemplate() {
			TemplateFamily family = new TemplateFamily(storage);

			family.id = getNextFreeId();
			TemplateMember member = new TemplateMember(family,
			                            DORDANOR.visualize.helpers.RESOLUTION.RES_512);
			member.init();
			member.defined = true;
			family.update(member);

			family.changed = true;
			family.save();

			templates.Add(family.id, family);
			return family.id;
		}

		public void
		deleteTemplate(String parent) {
			// Acts on the current family. The path is read before Dispose, and `moveTemplate` must
			// run while `_family` is still set because it reads its id.
			string path = family.path;
			moveTemplate(parent, "");
			templates.Remove(family.id);
			family.Dispose();
			family = null;
			storage.deleteDirectory(path);
			// Rebuilt again because the rebuild inside `moveTemplate` still showed the deleted
			// family.
			rebuildTree();
		}

		public void
		moveTemplate(String source, String dest) {
			TemplateGroup src = null, dst = null;

			foreach (TemplateGroup g in groups) {
				if (g.id == source) src = g;
				if (g.id == dest) dst = g;
			}

			if (src != null) {
				// The family must be listed in the source group; otherwise IndexOf returns -1 and
				// RemoveAt throws ArgumentOutOfRangeException.
				src.families.RemoveAt(src.families.IndexOf(_family.id));
				src.saveXml();
			}

			if (dst != null) {
				dst.families.Add(_family.id);
				dst.saveXml();
			}

			rebuildTree();
		}

		private int
		getNextFreeId() {
			// One past the largest key: keys 3 and 7 give 8, and an empty dictionary gives 1.
			int id = 0;

			foreach (int key in templates.Keys) {
				if (key > id) {
					id = key;
				}
			}

			id++;
			return id;
		}

		////

		public IEnumerator<TemplateFamily>
		GetEnumerator() {
			foreach (KeyValuePair<int, TemplateFamily> p in templates) {

				// Placeholders are loaded for each step but not cached. `_family` follows each
				// yielded family, so a full pass leaves the last one selected.
				TemplateFamily tf = p.Value;
				if (tf == null) {
					tf = new TemplateFamily(storage);
					if (p.Key > 0) tf.load(p.Key);
				}
				_family = tf;
				yield return tf;
			}
		}

		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}
}
