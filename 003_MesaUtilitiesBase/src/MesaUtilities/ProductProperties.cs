/*
 * Numbers product properties: product type 0, expense type 1, category 2.
 */
namespace MesaUtilities
{
    // CBProductType
    public enum ProductProperties
    {
        ProductType = 0,
        ExpenseType = 1,
        Category = 2,
    }
}
