/*
 * Serializable record of six int fields, filled in parameter order by the constructor; the
 * sold-out value is kept as an int, not a bool.
 */
using UnityEngine;

[System.Serializable]
public class DailyInfo {
    public int id;
    public int itemType;
    public int count;
    public int priceType;
    public int price;
    public int soldOut;
    public DailyInfo(int id,int itemType,int count,int priceType,int price,int soldOut) {
        this.id = id;
        this.itemType = itemType;
        this.count = count;
        this.priceType = priceType;
        this.price = price;
        this.soldOut = soldOut;
    }
}
