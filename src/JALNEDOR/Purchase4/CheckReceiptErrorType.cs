/*
 * Reasons a receipt check can fail; None means no error.
 */
using UnityEngine;

namespace JALNEDOR.Purchase4
{
    public enum CheckReceiptErrorType
    {
        None,
        CommunicationError, // 通信環境が悪い
        MarketNotIncluded   // Sandboxを使用している時、本番環境での検証エラー
    }
}
