/*
 * Defines the error type for in-app purchase calls. It is thrown as an exception in a few cases
 * and more often passed to callbacks. Each error carries a GB code from the constants below, a
 * domain naming its source, and a native code; the code defaults to UNKNOWN_ERROR (-1) and the
 * domain to "Rentavel".
 */
using System;

namespace Rentavel
{
public class GBInAppPurchaseError : Exception
{
    public const int UNKNOWN_ERROR = -1;

    public const int NATIVE_INITIALIZATION_ERROR = 0;
    public const int INITIALIZATION_ALREADY_IN_PROGRESS = 1;

    public const int PURCHASE_ERROR_UNKNOWN = 2;
    public const int PURCHASE_ERROR_INVALID_CLIENT = 3;
    public const int PURCHASE_ERROR_USER_CANCELLED = 4;
    public const int PURCHASE_ERROR_PAYMENT_INVALID = 5;
    public const int PURCHASE_ERROR_PAYMENTS_NOT_ALLOWED = 6;
    public const int PURCHASE_ERROR_PRODUCT_NOT_AVAILABLE = 7;
    public const int PURCHASE_ERROR_TRANSACTION_NOT_ATTEMPTED = 8;

    public const int RESTORE_ERROR = 9;

    public const int PURCHASE_ERROR_ALREADY_ENTITLED = 10;

    /// <summary>
    /// NativeCode keeps -1 unless a caller supplies one.
    /// </summary>
    public GBInAppPurchaseError(string message, int code = UNKNOWN_ERROR, string domain = "Rentavel", int nativeCode = UNKNOWN_ERROR)
        : base(message)
    {
        this.Code = code;
        this.Domain = domain;
        this.NativeCode = nativeCode;
    }



    //
    // GBInAppPurchaseError Public Properties
    //

    public int Code { get; private set; }

    public int NativeCode { get; private set; }

    public string Domain { get; private set; }



    //
    // GBInAppPurchaseError Methods
    //

    public override string ToString()
    {
        // Produces text such as "GBInAppPurchaseError: Purchase Failed...; code=7; Amazon;
        // nativeCode=-1".
        return "GBInAppPurchaseError: " + this.Message + 
               "; code=" + this.Code + 
               "; " + this.Domain + 
               "; nativeCode=" + this.NativeCode;
    }
}
}
