/*
 * Holds one device type's display name, system names, description and two flags, which
 * XmlSerializer can read and write. Clone copies it, and CompareTo sorts types by display name
 * with the "Default" type always first.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace PrivaLio.UB
{
  public sealed class DeviceType : IComparable
  {
    // Fields.
    private bool isDefault = false;
    private bool needWarning = false;
    private string displayName = string.Empty;
    private string description = null;
    private List<string> systemNames = new List<string>();

    // Constructors.

    public DeviceType()
    { }

    // Properties.

    public string DisplayName
    {
      get { return displayName; }
      set { displayName = value; }
    }

    public List<string> SystemNames
    {
      get { return systemNames; }
      set { systemNames = value; }
    }

    /// <summary>
    /// XmlSerializer writes this flag as an attribute of the element, not as a child element.
    /// </summary>
    [XmlAttribute]
    public bool IsDefault
    {
      get { return isDefault; }
      set { isDefault = value; }
    }

    [XmlAttribute]
    public bool NeedWarning
    {
      get { return needWarning; }
      set { needWarning = value; }
    }

    public string Description
    {
      get { return description; }
      set { description = value; }
    }

    // Methods.
    public DeviceType Clone()
    {
      DeviceType clone = new DeviceType();
      clone.DisplayName = this.DisplayName;
      // The names are copied one by one into the clone's own list, so later changes to either list
      // leave the other unchanged.
      foreach (string systemName in this.SystemNames)
        clone.SystemNames.Add(systemName);
      clone.Description = this.Description;
      clone.NeedWarning = this.NeedWarning;
      return clone;
    }

    #region IComparable Members

    /// <summary>
    /// A DisplayName of exactly "Default" sorts before every other type, and two such types compare
    /// equal. Any other obj must be a DeviceType, or the cast throws InvalidCastException.
    /// </summary>
    public int CompareTo(object obj)
    {
      if (this.DisplayName == "Default")
      {
        DeviceType otherType = obj as DeviceType;
        return (otherType != null && otherType.DisplayName == "Default") ? 0 : -1;
      }
      // A null obj passes this cast, then reading DisplayName throws NullReferenceException.
      string otherName = ((DeviceType)obj).DisplayName;
      if (otherName == "Default")
      {
        return 1;
      }
      // This uses culture-aware string ordering, so "Alpha" against "Beta" gives a negative
      // result.
      return this.DisplayName.CompareTo(otherName);
    }

    #endregion
  }
}
