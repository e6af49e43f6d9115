/*
 * Holds in-app product names as constants whose values are readable titles with spaces; for
 * example, Product_Teeny_Soul_Bag holds Teeny Soul Bag, and the launch sale field uses a double
 * underscore where the title has a spaced hyphen.
 */
namespace EasyMobile
{
    public static class EM_IAPConstants
    {
        public const string Product_Ghost_Key = "Ghost Key";
        public const string Product_Remove_Ads = "Remove Ads";
        public const string Product_Medium_Soul_Bag = "Medium Soul Bag";
        public const string Product_Teeny_Soul_Bag = "Teeny Soul Bag";
        public const string Product_Soul_Doubler = "Soul Doubler";
        public const string Product_Large_Soul_Bag = "Large Soul Bag";
        public const string Product_Ads_Free_Pack = "Ads Free Pack";
        public const string Product_Small_Soul_Bag = "Small Soul Bag";
        public const string Product_Launch_Sale__Ads_Free_Pack = "Launch Sale - Ads Free Pack";
    }
}
