/*
 * Holds a price step table plus buy and sell unit strings; the constructor presets the step table
 * and leaves both units null.
 */
namespace Ralrorio.Client.ViewModel.Model
{
    public class PriceUnitModel
    {
        private string priceStep;
        private string buyUnit;
        private string sellUnit;

        public PriceUnitModel()
        {
            // Segments are split by semicolons, each a price range before the comma and a step
            // after it; the last range is open-ended, so a price of 15.0 falls in 10.0~20.0 with
            // step 0.05.
            PriceStep = "0.0~10.0,0.01;10.0~20.0,0.05;20.0~50.0,0.1;50.0~100.0,0.5;100.0~,1.0";
        }

        public string PriceStep
        {
            get
            {
                return priceStep;
            }
            set
            {
                priceStep = value;
            }
        }

        public string BuyUnit
        {
            get
            {
                return buyUnit;
            }
            set
            {
                buyUnit = value;
            }
        }

        public string SellUnit
        {
            get
            {
                return sellUnit;
            }
            set
            {
                sellUnit = value;
            }
        }
    }
}
