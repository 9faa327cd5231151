/*
 * Defines an exception type that carries no message or extra data; only its type distinguishes it.
 */
using System;

namespace bririlin.unity.system.payment
{

    public class IllegalPurchaseException : Exception
    {
        // コンストラクタ.
        public IllegalPurchaseException() {
        }
    }
}
