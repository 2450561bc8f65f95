/*
 * Models a configuration tree. Each node has a name, a value, a description, a list of attribute
 * nodes and a list of child nodes linked back through mpParent. Lookups match children by name or
 * value and take the first hit; setters update that first match or append a new node. Path methods
 * descend one name per level, and fnSetNodeByPath creates missing levels on the way. Deep copies,
 * two equality checks and editor-hint attributes complete the type.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TorvaNor
{
    // base Tag for XMLCFG
    public class CCfgBase
    {
        public String Name = "";
        public string Value = "";
        public string Descript = "";
        public List<CCfgBase> Attributes = new List<CCfgBase>();
        public List<CCfgBase> SubNodes = new List<CCfgBase>();
        /// <summary>
        /// No method here copies, compares or clears mData.
        /// </summary>
        public object mData = null;
        public bool mbDebug = false;
        /// <summary>
        /// Set by both fnAddNode overloads. Attribute nodes and nodes placed by fnSetNode do not
        /// get it set.
        /// </summary>
        public CCfgBase mpParent = null;

        public CCfgBase()
        {
         }
        public CCfgBase(String strName, String strValue)
        {
            Name = String.Copy(strName);
            Value = String.Copy(strValue);
        }
        //深拷贝构造函数
        public CCfgBase(CCfgBase cfg)
        {
            // Copies recursively. The new node's own mpParent stays null until it is added
            // somewhere, and mData is not carried over.
            Name = String.Copy(cfg.Name);
            Value = String.Copy(cfg.Value);
            Descript = String.Copy(cfg.Descript);
            Attributes.Clear();
            SubNodes.Clear();
            mbDebug = cfg.mbDebug;
            for (int i = 0; i < cfg.Attributes.Count; i++)
            {
                Attributes.Add(new CCfgBase(cfg.Attributes[i]));
            }
            for (int i = 0; i < cfg.SubNodes.Count; i++)
            {
                // fnAddNode links each copied child back to this node.
                fnAddNode(new CCfgBase(cfg.SubNodes[i]));
            }

        }
        /// <summary>
        /// Overwrites this node in place with a deep copy of cfg. This node keeps its own mpParent
        /// and mData, so existing references to it stay valid.
        /// </summary>
        public void fnCopy(CCfgBase cfg)
        {
            Name = String.Copy(cfg.Name);
            Value = String.Copy(cfg.Value);
            Descript = String.Copy(cfg.Descript);
            Attributes.Clear();
            SubNodes.Clear();
            mbDebug = cfg.mbDebug;
            Attributes.Clear();
            SubNodes.Clear();

            for (int i = 0; i < cfg.Attributes.Count; i++)
            {
                Attributes.Add(new CCfgBase(cfg.Attributes[i]));
            }
            for (int i = 0; i < cfg.SubNodes.Count; i++)
            {
                fnAddNode(new CCfgBase(cfg.SubNodes[i]));
            }
        }
        public bool fnEqual(CCfgBase cfg2)
        {
            // Compares fields, list counts and mbDebug first, then children and attributes
            // pairwise in order. The same children in a different order compare unequal, and mData
            // and mpParent are ignored.
            if (Name != cfg2.Name || Value != cfg2.Value || Descript != cfg2.Descript
                || SubNodes.Count != cfg2.SubNodes.Count || Attributes.Count != cfg2.Attributes.Count || mbDebug != cfg2.mbDebug)
            {
                return false;
            }
            else
            {
                for (int i = 0; i < SubNodes.Count; i++)
                {
                    if (SubNodes[i].fnEqual(cfg2.SubNodes[i]) == false)
                    {
                        return false;
                    }
                }
                for (int i = 0; i < Attributes.Count; i++)
                {
                    if (Attributes[i].fnEqual(cfg2.Attributes[i]) == false)
                    {
                        return false;
                    }
                }
                return true;
            }
        }
        public CCfgBase fnAddNode(CCfgBase node)
        {
            // Appends without checking for an existing node of the same name. Names may repeat,
            // and name lookups then find only the first.
            node.mpParent = this;
            SubNodes.Add(node); return node;
        }
        public CCfgBase fnAddNode(CCfgBase pNode,CCfgBase pCfgAfter)
        {
            for (int i = 0; i < SubNodes.Count; i++)
            {
                // The new node goes in at pCfgAfter's index, which places it before pCfgAfter. If
                // pCfgAfter itself, not an equal sibling, is not found, it is appended.
                if (object.ReferenceEquals(SubNodes[i], pCfgAfter))
                {
                    pNode.mpParent = this;
                    SubNodes.Insert(i, pNode);
                    return pNode;
                }
            }
            return fnAddNode(pNode);
        }
        public void fnRemoveNode(CCfgBase node)
        {
            SubNodes.Remove(node);
        }
        public void fnSetNode(String sNodeName, CCfgBase node)
        {
            for (int i = 0; i < SubNodes.Count; i++)
            {
                // The replacement is appended at the end rather than at the old position, and its
                // mpParent is not set here.
                if (SubNodes[i].Name == sNodeName)
                {
                    fnRemoveNode(SubNodes[i]);
                    SubNodes.Add(node);
                    return;
                }
            }
            SubNodes.Add(node);
        }
        public CCfgBase fnSetValue(String strNodeName, String csValue)
        {
            for (int i = 0; i < SubNodes.Count; i++)
            {
                // Matches the first child by name. Returning the node lets callers chain the
                // editor setters.
                if (SubNodes[i].Name == strNodeName)
                {
                    SubNodes[i].Value = String.Copy(csValue);
                    return SubNodes[i];
                }
            }
            CCfgBase cfg = new CCfgBase(strNodeName, csValue);
            fnAddNode(cfg);
            return cfg;
        }
        /// <summary>
        /// Returns def only when no child has the name; a child whose Value is empty returns empty.
        /// </summary>
        public String fnGetValue(String csName, string def = "")
        {
            for (int i = 0; i < SubNodes.Count; i++)
            {
                if (SubNodes[i].Name == csName)
                {
                    return SubNodes[i].Value;
                }
            }
            return def;
        }
        public CCfgBase fnGetNodeByName(String csName)
        {
            for (int i = 0; i < SubNodes.Count; i++)
            {
                if (SubNodes[i].Name == csName)
                {
                    return SubNodes[i];
                }
            }
            return null;
        }
        public CCfgBase fnGetNodeByValue(String csValue)
        {
            for (int i = 0; i < SubNodes.Count; i++)
            {
                if (SubNodes[i].Value == csValue)
                {
                    return SubNodes[i];
                }
            }
            return null;
        }
        /// <summary>
        /// Descends into the first child with the current name, and iIndex counts the levels. For
        /// ["Axis","Speed"] it finds Axis here and returns Axis's child Speed. It returns null when
        /// any level is missing.
        /// </summary>
        public CCfgBase fnGetNodeByPath(List<string> lPath, int iIndex = 0)
        {
            for (int i = 0; i < SubNodes.Count; i++)
            {
                if (SubNodes[i].Name == lPath[iIndex] && (lPath.Count - 1) == iIndex)
                {
                    return SubNodes[i];
                }
                else if (SubNodes[i].Name == lPath[iIndex])
                {
                    return SubNodes[i].fnGetNodeByPath(lPath, iIndex + 1);
                }
            }
            return null;
        }
        public CCfgBase fnSetNodeByPath(List<string> sPath, CCfgBase cfgNode, int iIndex = 0)
        {
            for (int i = 0; i < SubNodes.Count; i++)
            {
                // At the last name, the existing node is overwritten in place through fnCopy,
                // keeping its parent link.
                if ((sPath.Count - 1) == iIndex && SubNodes[i].Name == sPath[iIndex])
                {
                    SubNodes[i].fnCopy(cfgNode);
                    return SubNodes[i];
                }
                else if ((sPath.Count - 1) != iIndex && SubNodes[i].Name == sPath[iIndex])
                {
                    return SubNodes[i].fnSetNodeByPath(sPath, cfgNode, iIndex + 1);
                }
            }
            // Missing levels are created with empty values. Setting ["A","B"] under a node without
            // A adds A, then adds cfgNode itself, not a copy, under A.
            if((sPath.Count - 1) == iIndex)
                return fnAddNode(cfgNode);
            else
                return fnSetValue(sPath[iIndex], "").fnSetNodeByPath(sPath, cfgNode, iIndex + 1);

        }
        public void fnRemoveSubNode(int iNodeIndex)
        {
            SubNodes.RemoveAt(iNodeIndex);
        }
        public void fnCopySubNode(CCfgBase pCfgBase)
        {
            // Only the children are replaced, by deep copies; name, value and attributes stay as
            // they are.
            SubNodes.Clear();

            for (int i = 0; i < pCfgBase.SubNodes.Count; i++)
            {
                fnAddNode(new CCfgBase(pCfgBase.SubNodes[i]));
            }
        }
        public String fnGetAttribute(String csName)
        {
            for (int i = 0; i < Attributes.Count; i++)
            {
                if (Attributes[i].Name == csName)
                {
                    return Attributes[i].Value;
                }
            }
            // A missing attribute reads as empty, the same as an attribute whose value is empty.
            return "";
        }
        public void fnSetAttribute(String csName, String csValue)
        {
            for (int i = 0; i < Attributes.Count; i++)
            {
                if (Attributes[i].Name == csName)
                {
                    Attributes[i].Value = String.Copy(csValue);
                    return;
                }
            }
            // Attribute nodes are created without mpParent.
            Attributes.Add(new CCfgBase(csName, csValue));
        }
        //属性链表中某项删除
        public void fnRemoveAttr(CCfgBase pCfgBase)
        {
            Attributes.Remove(pCfgBase);
        }
        public void fnRemoveAttr(int iNodeIndex)
        {
            // Indexes at or past the count are ignored.
            if (iNodeIndex < Attributes.Count)
            {
                Attributes.RemoveAt(iNodeIndex);
            }
        }
        public void fnClear()
        {
            Attributes.Clear();
            SubNodes.Clear();
        }
        public int fnGetAllNodeCounts()
        {
            // Counts this node plus every descendant; attributes are not counted. A root with two
            // children, one of which has a child, gives 4.
            int count = 1;
            foreach (var child in SubNodes)
            {
                count = count + child.fnGetAllNodeCounts();
            }
            return count;
        }

        public CCfgBase fnSetRClickMenu(params string[] menus)
        {
            string szMenus = "";
            // Joins the items with commas: ("Copy","Delete") stores "Copy,Delete", and no items
            // store empty text.
            for (int i = 0; i < menus.Length; i++)
            {
                szMenus += menus[i];
                if (i != menus.Length - 1)
                {
                    szMenus += ",";
                }
            }
            fnSetAttribute("RClickMenu", szMenus);
            return this;
        }

        public CCfgBase fnSetNameEditor(ELEditType editor,string content = "")
        {
            // Editor hints are stored as plain attributes: the enum name and a content string.
            fnSetAttribute("NameEditType", editor.ToString());
            fnSetAttribute("NameContentType", content);
            return this;
        }
        public CCfgBase fnSetValueEditor(ELEditType editor,string content = "")
        {
            fnSetAttribute("ValueEditType", editor.ToString());
            fnSetAttribute("ValueContentType", content);
            return this;
        }
        public CCfgBase fnSetDescEditor(ELEditType editor, string content = "")
        {
            fnSetAttribute("DescEditType", editor.ToString());
            fnSetAttribute("DescContentType", content);
            return this;
        }
        /// <summary>
        ///         运算符重载 重载等号
        /// </summary>
        public static bool operator ==(CCfgBase a, CCfgBase b)
        {
            if (object.ReferenceEquals(a, null) && object.ReferenceEquals(b, null))
            {
                return true;
            }
            if (object.ReferenceEquals(a, null) || object.ReferenceEquals(b, null))
            {
                return false;
            }

            // Equal hash codes end the check as equal before any field is compared.
            if (a.GetHashCode() == b.GetHashCode())
            {
                return true;
            }
            // Unlike fnEqual, this does not compare mbDebug. Attributes and children are compared
            // pairwise in order through this same operator, recursively.
            if (a.Name != b.Name || a.Value != b.Value || a.Descript != b.Descript
                 || a.Attributes.Count != b.Attributes.Count || a.SubNodes.Count != b.SubNodes.Count)
            {
                return false;
            }
            for (int i = 0; i < a.Attributes.Count; i++)
            {
                if (a.Attributes[i] != b.Attributes[i])
                {
                    return false;
                }
            }
            for (int i = 0; i < a.SubNodes.Count; i++)
            {
                if (a.SubNodes[i] != b.SubNodes[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 运算符重载 重载不等号
        /// </summary>
        public static bool operator !=(CCfgBase a, CCfgBase b)
        {
            return !(a == b);
        }
    }
}
