namespace CBWordAddIn {
  /// <summary>
  /// The tag of an item of the field gallery: the field id ("objectType:itemType") of a search field
  /// </summary>
  public class cbInsertFieldTag {

    public cbInsertFieldTag(string fieldId) {
      ItemID = fieldId;
    }

    public string ItemID { get; set; }
  }
}
