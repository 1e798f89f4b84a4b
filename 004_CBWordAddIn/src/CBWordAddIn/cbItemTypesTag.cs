namespace CBWordAddIn {
  /// <summary>
  /// The tag of an item of the item-type gallery: the object type a mail-merge template is made for
  /// </summary>
  public class cbItemTypesTag {

    public cbItemTypesTag() {
      ObjectType = -1;
      SingularName = "";
    }

    public cbItemTypesTag(int objectType, string singularName) {
      ObjectType = objectType;
      SingularName = singularName;
    }

    public int ObjectType { get; set; }

    public string SingularName { get; set; }
  }
}
