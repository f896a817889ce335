/*
 * Holds a server-sent CRM offer: a product id, two image URL strings, a purchase step and a show
 * delay term. Init and Update run the same code, reading every key with defaults, or resetting to
 * -1, empty strings, step 0 and term 1 when given null. GetCRMData resolves the product id against
 * ProductTable, stores the match on the shared CRMData and returns it only when a product was
 * found.
 */
using UnityEngine;

public class CRM : Entity
{
    public class CRMData
    {
        public int productId;
        public string imgUrl;
        public string imgUrlEng;

        public ProductData productData;
    }

    public int purchaseStep;
    /// <summary>
    /// 48 survives only when the constructor gets no data, since Init and Update always overwrite
    /// it and read it without a fallback argument.
    /// </summary>
    public long showDelayTerm = 48;
    CRMData crmData = new CRMData();

    /// <summary>
    /// With null data Init is skipped, so productId stays 0 instead of -1 and the image strings
    /// stay null.
    /// </summary>
    public CRM(JSONObject data = null)
        : base(null)
    {
        if (data != null)
            Init(data);
    }

    public override void Init(JSONObject data)
    {
        if (data != null) {
            crmData.productId = data.GetInt("productId", -1);
            crmData.imgUrl = data.GetString("imgUrl", string.Empty);
            crmData.imgUrlEng = data.GetString("imgUrlEng", string.Empty);
            purchaseStep = data.GetInt("purchaseStep", 0);
            showDelayTerm = data.GetLong("showDelayTerm");
        }
        else {
            crmData.productId = -1;
            crmData.imgUrl = string.Empty;
            crmData.imgUrlEng = string.Empty;
            purchaseStep = 0;
            showDelayTerm = 1;
        }
    }

    public override void Update(JSONObject data)
    {
        if (data != null) {
            crmData.productId = data.GetInt("productId", -1);
            crmData.imgUrl = data.GetString("imgUrl", string.Empty);
            crmData.imgUrlEng = data.GetString("imgUrlEng", string.Empty);
            purchaseStep = data.GetInt("purchaseStep", 0);
            showDelayTerm = data.GetLong("showDelayTerm");
        }
        else {
            crmData.productId = -1;
            crmData.imgUrl = string.Empty;
            crmData.imgUrlEng = string.Empty;
            purchaseStep = 0;
            showDelayTerm = 1;
        }
    }
    public CRMData GetCRMData ()
    {
        // productId -1 means no offer. The search is linear over the table and stops at the first
        // matching id.
        if (crmData != null && crmData.productId != -1) {
            for (int i = 0; i < ProductTable.itemDataList.Count; i++) {
                if (crmData.productId == ProductTable.itemDataList [i].id) {
                    crmData.productData = ProductTable.itemDataList [i];
                    break;
                }
            }

            // productData is assigned only on a match, so the offer is withheld when no product
            // has been matched.
            if (crmData.productData == null)
                return null;

            return crmData;
        }

        return null;
    }
}
