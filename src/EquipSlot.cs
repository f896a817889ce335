/*
 * Holds one party setup: six unit slots filled from server JSON by each entry's orderNumber, three
 * item slots mirrored into PlayerPrefsManager, and a summon and a helper slot. Init and Update
 * rebuild the unit array from a 'slots' list. They either create fresh Unit objects or reuse
 * instances from a caller-supplied dictionary keyed by unit id. The static methods talk to the
 * server: EquipUnit posts slot changes, and BuySlot picks the slot product and sends it either
 * through BillingManager store payment or an in-game balance check before calling BuyProduct,
 * which logs the purchase and offers a retry when the request fails. While Synopsys.showSynopsys
 * is set, the item, summon and helper getters return fixed values instead of the stored ones.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EquipSlot : Entity {
    /// <summary>
    /// The index in this array is the server's orderNumber, so Init and Update expect orderNumber
    /// values 0 to 5; any other value throws IndexOutOfRangeException.
    /// </summary>
    private Unit[] m_unitSlots = new Unit[6]; //최대 6 슬롯 까지 (fixed)
    private Item[] m_itemSlots = new Item[3]; //아이템 최대 3 슬롯 (fixed)
    /// <summary>
    /// Returned by itemSlots instead of m_itemSlots while Synopsys.showSynopsys is set; built once
    /// per EquipSlot with id -1, item ids 1, 2 and 6 and count 1, and never written by EquipItem.
    /// </summary>
    private Item[] m_dummyItemSlots = { new Item(-1, 1, 1), new Item(-1, 2, 1), new Item(-1, 6, 1) };
    private Unit m_summonSlot;
    private Entity m_helperSlot;

    /// <summary>
    /// With null data Init is skipped, so every slot starts null.
    /// </summary>
    public EquipSlot( JSONObject data = null ) : base( null ) {
        if( data != null ) {
            Init( data );
        }
    }

    /// <summary>
    /// Fills the unit slots with existing Unit objects taken from hasUnits instead of building new
    /// ones.
    /// </summary>
    public EquipSlot( JSONObject data, Dictionary<int, Unit> hasUnits ) : base( null ) {
        if( data != null ) {
            Init( data, hasUnits );
        }
    }

    /// <summary>
    /// Read from 'slotNumber' with a default of 5; the unit array stays six long whatever this
    /// value is.
    /// </summary>
    public int slotNumber { get; protected set; }

    #region unit
    public Unit[] unitSlots {
        get { return this.m_unitSlots; }
    }

    /// <summary>
    /// Counts null entries, so 6 means nothing is equipped and 0 means every unit slot is taken.
    /// </summary>
    public int GetEmptyUnitSlotCnt() {
        int zeroCnt = 0;
        for( int i = 0; i < m_unitSlots.Length; i++ ) {
            if( m_unitSlots[i] == null ) {
                zeroCnt++;
            }

        }

        return zeroCnt;
    }

    public bool isUnitSlotEmpty() {
        return GetEmptyUnitSlotCnt() == m_unitSlots.Length;
    }

    /// <summary>
    /// Matches with ==, so it looks for this Unit object itself, whereas CheckSameUnitEquip accepts
    /// any unit with the same unitID.
    /// </summary>
    public bool CheckUnitEquip( Unit unit ) {
        for( int i = 0; i < m_unitSlots.Length; ++i ) {
            if( m_unitSlots[i] == unit )
                return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the unit in the lowest-index filled slot; for slots [null, A, B, ...] it returns A,
    /// and it returns null when all six are empty.
    /// </summary>
    public Unit GetProfilUnit() {
        for( int i = 0; i < m_unitSlots.Length; ++i ) {
            if( m_unitSlots[i] != null )
                return m_unitSlots[i];
        }

        return null;
    }
    /// <summary>
    /// Returns false for null; otherwise true if any slot holds a unit with the same unitID, even
    /// if it is a different object.
    /// </summary>
    public bool CheckSameUnitEquip( Unit unit ) {
        if( unit == null )
            return false;

        for( int i = 0; i < m_unitSlots.Length; ++i ) {
            if( m_unitSlots[i] != null && (m_unitSlots[i].unitID == unit.unitID) )
                return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the slot index of this unit via ==, or -1; passing null returns the index of the
    /// first empty slot.
    /// </summary>
    public int GetUnitEquipSlotIndex( Unit unit ) {

        for( int i = 0; i < m_unitSlots.Length; i++ ) {
            if( m_unitSlots[i] == unit ) {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Matches on the entity id field, not unitID, and skips empty slots; returns -1 when no slot
    /// matches.
    /// </summary>
    public int GetUnitEquipSlotIndex( int id ) {

        for( int i = 0; i < m_unitSlots.Length; i++ ) {
            if( m_unitSlots[i] != null && m_unitSlots[i].id == id ) {
                return i;
            }
        }
        return -1;
    }
        

    /// <summary>
    /// Indices outside 0 to 5 return null instead of throwing, the same result as an empty slot.
    /// </summary>
    public Unit GetEquipUnit( int slotIndex ) {

        if( m_unitSlots.Length <= slotIndex || slotIndex < 0 )
            return null;

        return m_unitSlots[slotIndex];
    }

    /// <summary>
    /// Returns -1 for both an out-of-range index and an empty slot, so callers can't tell the two
    /// apart.
    /// </summary>
    public int GetEquipUnitId( int slotIndex ) {

        if( m_unitSlots.Length <= slotIndex || slotIndex < 0 )
            return -1;

        if( m_unitSlots[slotIndex] == null )
            return -1;

        return m_unitSlots[slotIndex].unitID;
    }
    #endregion

    #region item
    /// <summary>
    /// The flag is checked on every read, so toggling it switches callers between the dummy array
    /// and the real one at once; the item Check/Get methods below always read m_itemSlots directly.
    /// </summary>
    public Item[] itemSlots {
        get {
            if( Synopsys.showSynopsys ) {
                return m_dummyItemSlots;
            } else {
                return m_itemSlots;
            }
        }
    }

    /// <summary>
    /// An out-of-range slotNum is ignored and nothing is saved. Otherwise the slot and the
    /// PlayerPrefsManager entry are written together, with -1 stored for a null item, so the saved
    /// ids follow the in-memory slots.
    /// </summary>
    public void EquipItem( int slotNum, Item item ) {
        if( slotNum < 0 || slotNum >= m_itemSlots.Length )
            return;

        m_itemSlots[slotNum] = item;

        if( item != null )
            PlayerPrefsManager.SetEquipItemId( slotNum, item.itemId );
        else
            PlayerPrefsManager.SetEquipItemId( slotNum, -1 ); //비우기
    }

    /// <summary>
    /// Returns the first null slot counting from index 0, or -1 when all three slots are filled.
    /// </summary>
    public int GetEmptyItemSlotIndex() {
        for( int i = 0; i < m_itemSlots.Length; i++ ) {
            if( m_itemSlots[i] == null ) {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Also true for any equipped item sharing this itemId, so a different Item instance of the
    /// same kind counts as equipped.
    /// </summary>
    public bool CheckItemEquip( Item item ) {

        for( int i = 0; i < m_itemSlots.Length; ++i ) {
            //instance가 같을 경우
            if( m_itemSlots[i] == item ) {
                return true;
            }

            if( m_itemSlots[i] != null && m_itemSlots[i].itemId == item.itemId ) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Matches on itemId only, so a different instance of the same item kind still returns that
    /// item's slot index.
    /// </summary>
    public int GetItemEquipSlotIndex( Item item ) {
        for( int i = 0; i < m_itemSlots.Length; ++i ) {
            if( m_itemSlots[i] != null && m_itemSlots[i].itemId == item.itemId ) {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Does the same itemId check as above, but takes the id directly.
    /// </summary>
    public bool CheckItemEquip( int itemId ) {
        for( int i = 0; i < m_itemSlots.Length; ++i ) {
            if( m_itemSlots[i] != null && m_itemSlots[i].itemId == itemId ) {
                return true;
            }
        }
        return false;
    }

    #endregion

    #region summon unit
    /// <summary>
    /// While the flag is set, each read constructs a new Unit with fixed arguments, so two reads
    /// give different objects and EquipSummon has no visible effect.
    /// </summary>
    public Unit summonSlot {
        get {
            if( Synopsys.showSynopsys ) {
                return new Unit( -1, 4001, 50, 0, 0 );
            } else {
                return m_summonSlot;
            }
        }
    }

    public void EquipSummon( Unit unit ) {
        m_summonSlot = unit;
    }
    #endregion // summon unit

    #region helper
    /// <summary>
    /// Returns null under Synopsys.showSynopsys even when EquipHelper has set a helper.
    /// </summary>
    public Entity helperSlot {
        get {
            if( Synopsys.showSynopsys ) {
                return null;
            } else {
                return m_helperSlot;
            }
        }
    }

    public void EquipHelper( Entity entity ) {
        m_helperSlot = entity;
    }
    #endregion // helper

    /// <summary>
    /// Clears all six unit slots. Then, for each 'slots' entry that carries a 'hasUnit' object, it
    /// builds a new Unit from that object and stores it at the entry's orderNumber. Entries without
    /// 'hasUnit' leave their slot null, and without 'slots' the unit array is simply cleared. Item,
    /// summon and helper slots are left untouched.
    /// </summary>
    public override void Init( JSONObject data ) {
        this.id = data.GetInt( "id", -1 );
        this.slotNumber = data.GetInt( "slotNumber", 5 );

        if( data.Get( "slots" ) != null ) {
            for( int i = 0; i < unitSlots.Length; i++ ) {
                unitSlots[i] = null;
            }

            // Every entry is read, so a duplicate orderNumber keeps the later entry's unit; two
            // entries with orderNumber 2 leave slot 2 holding the second one.
            List<JSONObject> tempSlots = data.GetJSONList( "slots" );
            for( int i = 0; i < tempSlots.Count; i++ ) {
                if( i < tempSlots.Count ) {
                    JSONObject temp = tempSlots[i].GetJSONObject( "hasUnit" );
                    if( temp != null ) {
                        //Init호출
                        unitSlots[tempSlots[i].GetInt( "orderNumber" )] = new Unit( temp );
                    }
                }
            }
        } else {
            for( int i = 0; i < unitSlots.Length; i++ ) {
                unitSlots[i] = null;
            }
        }
    }

    /// <summary>
    /// Only keys present in data are applied. When 'slots' is present the unit array is rebuilt as
    /// in Init with new Unit objects; when it is absent the current units are kept.
    /// </summary>
    public override void Update( JSONObject data ) {
        if( data.Get( "id" ) != null ) {
            this.id = data.GetInt( "id" );
        }

        if( data.Get( "slotNumber" ) != null ) {
            this.slotNumber = data.GetInt( "slotNumber", 5 );
        }

        if( data.Get( "slots" ) != null ) {
            for( int i = 0; i < unitSlots.Length; i++ ) {
                unitSlots[i] = null;
            }

            List<JSONObject> tempSlots = data.GetJSONList( "slots" );
            for( int i = 0; i < tempSlots.Count; i++ ) {
                if( i < tempSlots.Count ) {
                    JSONObject temp = tempSlots[i].GetJSONObject( "hasUnit" );
                    if( temp != null ) {
                        //Init호출
                        unitSlots[tempSlots[i].GetInt( "orderNumber" )] = new Unit( temp );
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clears the unit slots, then for each 'hasUnit' id it places the hasUnits entry with that key
    /// at the entry's orderNumber, so the slot and the dictionary share one object. Ids missing
    /// from hasUnits leave their slot null. When 'slots' is absent, the existing units stay as they
    /// were.
    /// </summary>
    public void Init( JSONObject data, Dictionary<int, Unit> hasUnits ) {
        this.id = data.GetInt( "id", -1 );
        this.slotNumber = data.GetInt( "slotNumber", 5 );


        if( data.Get( "slots" ) != null ) {
            for( int i = 0; i < unitSlots.Length; i++ ) {
                unitSlots[i] = null;
            }

            List<JSONObject> tempSlots = data.GetJSONList( "slots" );
            // Loops over the six slot positions rather than over the list, so at most the first
            // six entries of 'slots' are read.
            for( int i = 0; i < unitSlots.Length; i++ ) {
                if( i < tempSlots.Count ) {
                    JSONObject temp = tempSlots[i].GetJSONObject( "hasUnit" );
                    if( temp != null ) {
                        if( hasUnits.ContainsKey( temp.GetInt( "id" ) ) ) {
                            unitSlots[tempSlots[i].GetInt( "orderNumber" )] = hasUnits[temp.GetInt( "id" )];
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Applies present keys like Update(JSONObject). For each slotted unit it also first calls
    /// Update on the matching dictionary Unit with the 'hasUnit' JSON, so the caller's owned unit
    /// is refreshed in place before the slot points at it.
    /// </summary>
    public void Update( JSONObject data, Dictionary<int, Unit> hasUnits ) {
        if( data.Get( "id" ) != null ) {
            this.id = data.GetInt( "id" );
        }

        if( data.Get( "slotNumber" ) != null ) {
            this.slotNumber = data.GetInt( "slotNumber", 5 );
        }

        if( data.Get( "slots" ) != null ) {
            for( int i = 0; i < unitSlots.Length; i++ ) {
                unitSlots[i] = null;
            }

            List<JSONObject> tempSlots = data.GetJSONList( "slots" );
            for( int i = 0; i < unitSlots.Length; i++ ) {
                if( i < tempSlots.Count ) {
                    JSONObject temp = tempSlots[i].GetJSONObject( "hasUnit" );
                    if( temp != null ) {
                        // 수정 주의!! hasUnit의 정보로 부터 hasUnit을 Update하고 storage로 부터 hasUnit을 등록함.
                        // 실제 hasUnit의 ID와 OrderNumber는 다를수가 있음.
                        if( hasUnits.ContainsKey( temp.GetInt( "id" ) ) ) {
                            hasUnits[temp.GetInt( "id" )].Update( temp );
                            unitSlots[tempSlots[i].GetInt( "orderNumber" )] = hasUnits[temp.GetInt( "id" )];
                        }
                    }
                }
            }
        }
    }

    //static
    public static void EquipUnit( List<int> slotIds, List<Unit> units, JSON.CallbackJSON callBack ) {
        // slotIds and units are paired by index, so units needs at least slotIds.Count entries; a
        // null unit sends only its orderNumber, without hasUnitId.
        var pairs = new List<Dictionary<string, object>>();
        for( int i = 0; i < slotIds.Count; i++ ) {
            var dict = new Dictionary<string, object>();
            dict.Add( "orderNumber", slotIds[i] );
            if( units[i] != null ) {
                dict.Add( "hasUnitId", units[i].id );
            }
            pairs.Add( dict );
        }

        // Adds an entities request for the user entity with the fields id and unitSlot.
        List<Dictionary<string, object>> entityList = new List<Dictionary<string, object>>();
        entityList.Add( Util.CreateEntityReq(
         "user",
         -1,
         new string[] {
            "id",
            "unitSlot"
         }
           , null ) );

        var reqOtions = new Dictionary<string, object>() { { "slots", pairs }, { "entities", entityList } };
        // Forwards every reply to callBack whatever its status, with no retry popup as in
        // BuyProduct; the local slot arrays are not changed here.
        JSON.post( Config.URL_SLOT_CHANGE, reqOtions,
            ( HttpManager.HttpStatus httpStatus, JSONObject data ) => {
                if( callBack != null ) {
                    callBack( httpStatus, data );
                }
            } );
    }

    /// <summary>
    /// Takes the first ProductTable entry of type Slot. Store-priced products go through
    /// BillingManager and then the receipt overload of BuyProduct. Other products are first checked
    /// against the player's balance and then bought with the productId-only overload. Both paths
    /// play a sound and refresh LobbyUIManager on server success, or show the server's error
    /// message otherwise.
    /// </summary>
    public static void BuySlot() {
        ProductData productData = null;
        for( int i = 0 ; i < ProductTable.itemDataList.Count ; ++i ) {
            productData = ProductTable.itemDataList[i];
            if( productData.productType == ProductData.ProductType.Slot ) {
                break;
            }
        }

        if( productData.priceType == Wealth.WealthType.market ) {
            BillingManager.BuyItem( productData.data, ( buySuccess, recipt, payloadId, token ) => {
                if( buySuccess ) {
                    EquipSlot.BuyProduct( productData.id, recipt, payloadId, token, ( httpStatus, result ) => {
                        if( httpStatus == HttpManager.HttpStatus.Ok ) {
                            bool serverSuccess = result.GetBoolean( "success" );
                            int status = result.GetInt( "status" );


                            if( serverSuccess == true ) {
                                SoundManager.instance.PlayUISound( SoundManager.SoundType.effect, SoundManager.effectSoundName.slotmachine_lever.ToString(), false );
                                // 성공
                                LobbyUIManager.Instance.Refresh();
                            } else {
                                // The error may come as an object or as a list; the object's
                                // message is used first, then the first list entry's, and an empty
                                // message is shown when neither exists.
                                var message = string.Empty;
                                if( result.GetJSONObject( "error" ) != null ) {
                                    message = result.GetJSONObject( "error" ).GetString( "message" );
                                } else if( result.GetJSONList( "error" ) != null ) {
                                    List<JSONObject> errors = result.GetJSONList( "error" );
                                    if( errors.Count > 0 ) {
                                        message = errors[0].GetString( "message" );
                                    }
                                }
                                InfoPopup.ShowWarningPopup( message );
                            }
                        }
                    } );
                } else {
                    if( recipt == "error" ) { //처리가 되지 않은케이스는 recipt를 error로 처리.
                        InfoPopup.ShowWarningPopup( string.Empty );
                    }
                }
            } );
        } else {
            // Starts from the stone balance, so any price type other than gold, stone or
            // friendPoint is compared against stone.
            int checkTakeValue = User.myInfo.wealth.stone;
            switch( productData.priceType ) {
                case Wealth.WealthType.gold:
                    checkTakeValue = User.myInfo.wealth.gold;
                    break;
                case Wealth.WealthType.stone:
                    checkTakeValue = User.myInfo.wealth.stone;
                    break;
                case Wealth.WealthType.friendPoint:
                    checkTakeValue = User.myInfo.wealth.friendPoint;
                    break;
            }

            // The warning text is looked up by 'Shortage' plus the enum name, so priceType gold
            // gives the key Shortagegold. A balance equal to the price passes the check.
            if( checkTakeValue < productData.price ) {
                InfoPopup.ShowWarningPopup( LangPack.Get( string.Format( "Shortage{0}", productData.priceType.ToString() ) ) );
            } else {
                SoundManager.instance.PlayUISound( SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false );
                EquipSlot.BuyProduct( productData.id, ( httpStatus, result ) => {
                    if( httpStatus == HttpManager.HttpStatus.Ok ) {
                        bool serverSuccess = result.GetBoolean( "success" );
                        int status = result.GetInt( "status" );


                        if( serverSuccess == true ) {
                            SoundManager.instance.PlayUISound( SoundManager.SoundType.effect, SoundManager.effectSoundName.slotmachine_lever.ToString(), false );
                            // 성공
                            LobbyUIManager.Instance.Refresh();
                        } else {
                            var message = string.Empty;
                            if( result.GetJSONObject( "error" ) != null ) {
                                message = result.GetJSONObject( "error" ).GetString( "message" );
                            } else if( result.GetJSONList( "error" ) != null ) {
                                List<JSONObject> errors = result.GetJSONList( "error" );
                                if( errors.Count > 0 ) {
                                    message = errors[0].GetString( "message" );
                                }
                            }
                            InfoPopup.ShowWarningPopup( message );
                        }
                    }
                } );
            }
        }
    }

    /// <summary>
    /// Posts the productId and asks for the user's id, wealth and unitSlot. An Ok reply sends a
    /// BuyProduct log built from the ProductTable entry and then calls callBack, whatever 'success'
    /// says. Any other status shows a retry popup that reruns this same call, and cancelling it
    /// never calls callBack.
    /// </summary>
    public static void BuyProduct( int productId, JSON.CallbackJSON callBack ) {
        List<Dictionary<string, object>> entityList = new List<Dictionary<string, object>>();
        entityList.Add( Util.CreateEntityReq(
         "user",
         -1,
         new string[] {
            "id",
            "wealth",
            "unitSlot"
         }
           , null ) );

        var reqOtions = new Dictionary<string, object>() { { "productId", productId }, { "entities", entityList } };
        JSON.post( Config.URL_PRODUCT_BUY, reqOtions,
            ( HttpManager.HttpStatus httpStatus, JSONObject data ) => {

                if( httpStatus == HttpManager.HttpStatus.Ok ) {
                    bool success = data.GetBoolean( "success" );
                    int status = data.GetInt( "status" );

                    ProductData productData = ProductTable.GetProductData( productId );
                    int logID = (int)SendLog.LogType.BuyProduct;
                    var dictLogs = new Dictionary<string, string>();
                    dictLogs.Add( "productID", productData.id.ToString() );
                    dictLogs.Add( "productType", productData.productType.ToString() );
                    dictLogs.Add( "productTake", productData.takePrice.ToString() );
                    dictLogs.Add( "priceType", productData.priceType.ToString() );
                    dictLogs.Add( "price", productData.price.ToString() );

                    SendLog.Send( (SendLog.LogType)logID, dictLogs );
                    if( callBack != null ) {
                        callBack( httpStatus, data );
                    }
                } else {
                    ConnectErrorPopup.ShowRetryPopup( () => {
                        BuyProduct( productId, callBack );
                    }, () => {

                    } );
                }
            }
        );
    }

    /// <summary>
    /// Same flow as the productId-only overload, but it also sends the store receipt and token, and
    /// retries resend them unchanged.
    /// </summary>
    public static void BuyProduct( int productId, string receipt, string payloadId, string token, JSON.CallbackJSON callBack ) {
        List<Dictionary<string, object>> entityList = new List<Dictionary<string, object>>();
        entityList.Add( Util.CreateEntityReq(
         "user",
         -1,
         new string[] {
            "id",
            "wealth",
            "unitSlot"
         }
           , null ) );

        var reqOtions = new Dictionary<string, object>() { { "productId", productId }, { "receipt", receipt }, { "token", token }, { "entities", entityList } };
        JSON.post( Config.URL_PRODUCT_BUY, reqOtions,
            ( HttpManager.HttpStatus httpStatus, JSONObject data ) => {

                if( httpStatus == HttpManager.HttpStatus.Ok ) {
                    bool success = data.GetBoolean( "success" );
                    int status = data.GetInt( "status" );

                    ProductData productData = ProductTable.GetProductData( productId );
                    int logID = 0;
                    Dictionary<string, string> dictLogs = null;
                    // Store purchases are logged as Purchase with the currency code and price that
                    // BillingManager reports for productData.data; other products log the table's
                    // price type and price.
                    if( productData.priceType == Wealth.WealthType.market ) {
                        logID = (int)SendLog.LogType.Purchase;
                        var productInfo = BillingManager.GetProductDetailInfo( productData.data );
                        dictLogs = new Dictionary<string, string>();
                        dictLogs.Add( "productID", productData.id.ToString() );
                        dictLogs.Add( "productType", productData.productType.ToString() );
                        dictLogs.Add( "productTake", productData.takePrice.ToString() );
                        dictLogs.Add( "priceType", productInfo.priceCurrencyCode );
                        dictLogs.Add( "price", productInfo.price.ToString() );
                    } else {
                        logID = (int)SendLog.LogType.BuyProduct;
                        dictLogs = new Dictionary<string, string>();
                        dictLogs.Add( "productID", productData.id.ToString() );
                        dictLogs.Add( "productType", productData.productType.ToString() );
                        dictLogs.Add( "productTake", productData.takePrice.ToString() );
                        dictLogs.Add( "priceType", productData.priceType.ToString() );
                        dictLogs.Add( "price", productData.price.ToString() );
                    }
                    SendLog.Send( (SendLog.LogType)logID, dictLogs );

                    if( callBack != null ) {
                        callBack( httpStatus, data );
                    }
                } else {
                    ConnectErrorPopup.ShowRetryPopup( () => {
                        BuyProduct( productId, receipt, payloadId, token, callBack );
                    }, () => {

                    } );
                }
            }
        );
    }
}
