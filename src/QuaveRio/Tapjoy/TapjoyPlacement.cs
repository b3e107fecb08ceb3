namespace QuaveRio.Tapjoy
{
    /// <summary>
    /// Tapjoyプレースメント.
    /// </summary>
    public class TapjoyPlacement
    {
        public  enum Placement {
            /// <summary>
            /// The member name is sent as the placement name and parsed back from the SDK.
            /// </summary>
            DALREZO_OfferWall, //オファーウォール
        }


    }
}
