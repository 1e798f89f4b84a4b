namespace CBWordAddIn {
  public partial class CBRibbon {

    /// <summary>
    /// The object type chosen in the item-type gallery, whose fields the field gallery offers
    /// </summary>
    public cbItemTypesTag SelectedMergeItemType { get; set; }
  }
}
