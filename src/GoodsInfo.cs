/*
 * Keeps the player's gold, diamond and friend point amounts in an array indexed by GoodsType. It
 * raises the static On_ChangeGoods event when SetCurrentGoods changes any of them.
 */
using UnityEngine;

public class GoodsInfo {

    public enum GoodsType {
        Won = -2,
        Dollar = -1,
        GameMoney = 0,  // Gold
        Cash = 1,   // Diamond
        FriendPoint = 2,    //FriendPoint
        OutOfIndex = 3
    }

    public delegate void GoodsChange( int gameMoney, int cash, int friendPoint );
    public static event GoodsChange On_ChangeGoods;

    /// <summary>
    /// Sized by OutOfIndex (3), so only GameMoney, Cash and FriendPoint have entries; Won, Dollar
    /// or OutOfIndex passed to GetCurrentGoods throw IndexOutOfRangeException.
    /// </summary>
    int[] goods = new int[(int)GoodsType.OutOfIndex];

    public GoodsInfo() {
    }

    public int GetCurrentGoods( GoodsType goodsType ) {
        return goods[(int)goodsType];
    }

    /// <summary>
    /// All three values are always stored, but the event fires only if at least one differed, so a
    /// second call with the same amounts raises nothing.
    /// </summary>
    public void SetCurrentGoods( int gameMoney, int cash, int friendPoint ) {
        bool changed = false;

        changed = changed || goods[(int)GoodsType.GameMoney] != gameMoney;
        changed = changed || goods[(int)GoodsType.Cash] != cash;
        changed = changed || goods[(int)GoodsType.FriendPoint] != friendPoint;

        goods[(int)GoodsType.GameMoney] = gameMoney;
        goods[(int)GoodsType.Cash] = cash;
        goods[(int)GoodsType.FriendPoint] = friendPoint;

        if( changed == true && On_ChangeGoods != null ) {
            On_ChangeGoods( (goods[(int)GoodsType.GameMoney]), goods[(int)GoodsType.Cash], goods[(int)GoodsType.FriendPoint] );
        }
    }
}
