namespace CBWordAddIn {
  /// <summary>
  /// A merge field to insert: the label of a search field (the merge field's name) and its field id
  /// </summary>
  public class cbFieldProperties {

    public cbFieldProperties(string label, string itemId) {
      Label = label;
      ItemID = itemId;
    }

    public string Label { get; set; }

    public string ItemID { get; set; }

    /// <summary>
    /// The text of the MERGEFIELD that Fields.Add takes with wdFieldMergeField: the quoted field name and the
    /// switch that keeps the result's formatting, e.g. "Matter number" \* MERGEFORMAT
    /// </summary>
    public string getFieldProperties() {
      return "\"" + (Label ?? "").Replace("\"", "").Trim() + "\" \\* MERGEFORMAT";
    }
  }
}
