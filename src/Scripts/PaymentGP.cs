/*
 * Handles Google Play purchase results on Android. VerifyPayment splits the native purchase string
 * into a signature and purchase data, extracts tracking and payout ids from the developer payload,
 * and sends everything to the server through UnityNet.GooglePlayBuyProduct. The server reply
 * reaches VerifyMultiOKFunction, which passes each entry of its multi table to VerifyOKFunction.
 * Confirm decides whether the receipt is accepted and confirms it natively; after that the gem
 * balance is synced, rewards are granted, and status and tracking events are sent. The static
 * currentOrderId is set while the purchase data is parsed and read by SendPaymentStatus, so
 * parsing has to come before status reporting.
 */
using System;
using System.Text;
using UnityEngine;
using DeviceInfo = KBN.DataManager.DeviceInfo;
using _Global = KBN._Global;
using Array = UnityScript.Lang.Array;

[System.Serializable]
public  class GooglePlayPayment
{
    [System.NonSerialized()]
    private  static string currentOrderId=string.Empty;
    /// <summary>
    /// Uses the key list of multi only to count entries. Entries are then fetched as a0, a1, and so
    /// on up to a(n-1), so the server table is expected to use those keys. A null reply, a missing
    /// multi table or an empty one does nothing.
    /// </summary>
    private static void VerifyMultiOKFunction(HashObject hash)
    {
        _Global.Log("VerifyOKFunction in unity.hash ==  null is "+(hash==null));
        if (hash==null)
        {
            return;
        }
        _Global.Log("VerifyOKFunction in unity.hash[multi] ==  null is "+(hash["multi"]==null));
        if (hash["multi"]==null)
        {
            return;
        }
        Array arrKey=(Array)(System.Array)_Global.GetObjectKeys(hash["multi"]);
        int n=arrKey.length;
        _Global.Log("VerifyOKFunction in unity.n = "+n);
        if (n<1)
        {
            return;
        }
        for (int i=0;i<n;i++)
        {
            _Global.Log("VerifyOKFunction in unity.i = "+i);
            VerifyOKFunction(hash["multi"]["a"+i]);
        }
    }

    /// <summary>
    /// Brings the local gem count to the server's total by adding the difference. For example,
    /// server 500 and local 450 give AddGems(50), and server 400 and local 450 give AddGems(-50). A
    /// missing or non-integer gems value changes nothing.
    /// </summary>
    private static void ConfirmGems(HashObject hash)
    {
        //賣出金塊的動作
        if (hash==null)
        {
            return;
        }
        if (hash["receiptData"]==null)
        {
            _Global.Log("ConfirmGems hash[receiptData] is null.");       
        }else if (hash["receiptData"]["gems"]==null)
        {
            _Global.Log("ConfirmGems gems is null.");
        }else if (hash["receiptData"]["gems"].Value==null)
        {
            _Global.Log("ConfirmGems hash[receiptData][gems].Value is null.");
        }else
        {
            _Global.Log("ConfirmGems VerifyOKFunction in unity. gems="+hash["receiptData"]["gems"].Value);
            int g=0;
            if (int.TryParse(hash["receiptData"]["gems"].Value.ToString(),out g))
            {
                _Global.Log("ConfirmGems VerifyOKFunction in unity. 0 gems="+hash["receiptData"]["gems"].Value);
                    int val=(int)Payment.instance().Gems;
                    _Global.Log("ConfirmGems VerifyOKFunction in unity. g="+val);
                Payment.instance().AddGems(g-val);
                _Global.Log("ConfirmGems VerifyOKFunction in unity. 1 gems="+hash["receiptData"]["gems"].Value);
            }
        }
    }

    private static void VerifyOKFunction(HashObject hash)
    {
        _Global.Log("VerifyOKFunction in unity.");
        _Global.Log("VerifyOKFunction in unity Hash:"+hash);
        // Nothing is granted unless Confirm accepts the receipt. Otherwise the whole reply is
        // reported to the server as a GooglePlayment error.
        if (Confirm(hash))
        {
            ConfirmGems(hash);

            string productId=string.Empty;
            string packageName=string.Empty;
            string orderID=string.Empty;
            string developerPayload=string.Empty;
            string purchaseTime=string.Empty;
            string purchaseState=string.Empty;
            string purchaseToken=string.Empty;
            // Confirm returns false when receiptData is missing, so on this path receiptData
            // exists and the native tracking event below always fires.
            if (hash!=null && hash["receiptData"]!=null)
            {
                if (hash["receiptData"]["productid"]!=null && hash["receiptData"]["productid"].Value!=null)
                {
                    productId=hash["receiptData"]["productid"].Value.ToString();
                }
                if (hash["receiptData"]["packageName"]!=null)
                {
                    packageName = _Global.ToString(hash["receiptData"]["packageName"]);
                }
                if (hash["receiptData"]["orderID"]!=null)
                {
                    orderID = _Global.ToString(hash["receiptData"]["orderID"]);       
                }
                if (hash["receiptData"]["developerPayload"]!=null)
                {
                    developerPayload = _Global.ToString(hash["receiptData"]["developerPayload"]);
                }
                if (hash["receiptData"]["purchaseTime"]!=null)
                {
                    purchaseTime = _Global.ToString(hash["receiptData"]["purchaseTime"]);
                }
                if (hash["receiptData"]["purchaseState"]!=null)
                {
                    purchaseState = _Global.ToString(hash["receiptData"]["purchaseState"]);
                }
                if (hash["receiptData"]["purchaseToken"] != null)
                {
                    purchaseToken = _Global.ToString(hash["receiptData"]["purchaseToken"]);
                }
                NativeCaller.MobileAppTrackerPaymentEvent();
            }
            // Status 0 marks success, while Confirm sends status 1 for a rejected receipt.
            SendPaymentStatus(productId,0);
            ((GameMain)GameMain.instance()).paymentOk(productId);
            ((GameMain)GameMain.instance()).paymentRewardByVerify(hash);
            // A failure in the native price lookup or purchase tracking is reported and swallowed,
            // so rewards already granted stand. The finally block unlocks the screen whether or
            // not tracking throws.
            try
            {
                double cents=NativeCaller.GetCents(productId);
                string names=NativeCaller.GetNames(productId);  
                _Global.Log("VerifyOKFunction purchase product="+productId);
                _Global.Log("VerifyOKFunction purchase cents="+cents);
                _Global.Log("VerifyOKFunction purchase names="+names);

                NativeCaller.AdwordsTrackPurchase(productId,names,cents);
            }
            catch(System.Exception ex)
            {
                KBN.UnityNet.reportErrorToServer("Adwords_Error",null,null,ex.Message,false);
                _Global.Log("Adwords_Error");
            }
            finally
            {
                ((GameMain)GameMain.instance()).LockScreen("false");
            }           
        }
        else
        {
            KBN.UnityNet.reportErrorToServer("GooglePlayment",null,null,hash.ToString(),false);
        }   
    }

    /// <summary>
    /// Returns true only when receiptData has a value under the chosen confirm key other than the
    /// text "null", success parses to 1 or 2, and gems parses as a long. Besides returning a
    /// result, it calls NativeCaller.Confirm and unlocks the screen when the success code is
    /// accepted. When the code is rejected, it shows an error dialog and reports status 1.
    /// </summary>
    private static bool Confirm(HashObject hash)
    {
        string confirmKey=string.Empty;
        if (hash["receiptData"]==null || hash["receiptData"]["productid"]==null)
        {
            return false;
        }

        bool isRecevedV3=NativeCaller.IsSupportV3();
        // The confirm key depends only on the receipt itself. If notificationid is absent, the
        // product id is used as the key; if it is present, the notification id is used.
        if (hash["receiptData"]["notificationid"]==null && hash["receiptData"]["productid"]!=null)
        {
            isRecevedV3=true;
        }else isRecevedV3=false;

        _Global.Log("Confirm isRecevedV3="+isRecevedV3);

        if (isRecevedV3)
        {
            confirmKey="productid";
        }else
        {
            confirmKey="notificationid";
        }

        if (hash["receiptData"]==null)
        {
            _Global.Log("VerifyOKFunction receiptData is null.");
        }
        if (hash["receiptData"]==null)
        {
            return false;
        }
        if (hash["receiptData"]["success"]==null)
        {
            _Global.Log("VerifyOKFunction success0 is null.");
        }else if (hash["receiptData"]["success"].Value==null)
        {
            _Global.Log("VerifyOKFunction hash[receiptData][success].Value is null.");
        }else
        {
            _Global.Log("VerifyOKFunction in unity. success="+hash["receiptData"]["success"].Value);
        }
        if (hash["receiptData"]["success"]==null)
        {
            return false;
        }
        if (hash["receiptData"]["gems"]==null)
        {
            _Global.Log("gems is null.");
        }else if (hash["receiptData"]["gems"].Value==null)
        {
            _Global.Log("hash[receiptData][gems].Value is null.");
        }else
        {
            _Global.Log("VerifyOKFunction in unity. gems="+hash["receiptData"]["gems"].Value);
        }
        // A receipt without the chosen key is rejected here, before the success code is checked
        // and without any dialog.
        if (hash["receiptData"][confirmKey]==null)
        {
            return false;
        }
        
        if (hash["receiptData"][confirmKey]==null)
        {
            _Global.Log("confirmKey is null.");
        }else if (hash["receiptData"][confirmKey].Value==null)
        {
            _Global.Log("hash[receiptData][confirmKey].Value is null.");
        }else
        {
            _Global.Log("VerifyOKFunction in unity. confirmKey="+hash["receiptData"][confirmKey].Value);
        }

        if (hash["receiptData"][confirmKey]!=null &&
            hash["receiptData"]["success"]!=null &&
            hash["receiptData"][confirmKey].Value!=null &&
            hash["receiptData"]["success"].Value!=null 
            )
        {
            int success=0;

            // A success value that is not an integer returns false without showing a dialog or
            // reporting status.
            if (!int.TryParse(hash["receiptData"]["success"].Value.ToString(),out success))
            {
                return false;
            }
            confirmKey=hash["receiptData"][confirmKey].Value.ToString();

            _Global.Log("VerifyOKFunction in unity. success="+success);
            _Global.Log("VerifyOKFunction in unity. confirmKey="+confirmKey);

            // The key's value is compared against the literal text "null" because it is converted
            // with ToString. Success codes other than 1 and 2 take the error path.
            if (confirmKey!="null" && (success==1 || success==2))
            {
                NativeCaller.Confirm(confirmKey);
                GameMain.instance().LockScreen("false");
            }else
            {
                GameMain.instance().paymentErrorWithDlg("012: verify failed.");
                SendPaymentStatus(hash["receiptData"]["productid"].Value.ToString(),1);
                return false;
            }
            _Global.Log("VerifyOKFunction in unity. hash[receiptData][gems]="+(hash["receiptData"]["gems"]==null));
            // NativeCaller.Confirm has already run at this point, so a false return from the gems
            // checks below does not undo that call.
            if (hash["receiptData"]["gems"]==null)
            {
                return false;
            }
            long serverGems;
            if (!long.TryParse(hash["receiptData"]["gems"].Value.ToString(),out serverGems))
            {
                return false;
            }
            else
            {
                long originalGems=Payment.instance().Gems;
                _Global.Log("VerifyOKFunction in unity. serverGems=" +serverGems);
                _Global.Log("VerifyOKFunction in unity. originalGems=" +originalGems);
                _Global.Log("VerifyOKFunction in unity. hash[category] != null ? "+(hash["category"]!=null));
                if(hash["receiptData"]["category"]!=null)
                    _Global.Log("VerifyOKFunction in unity. _Global.INT32(hash[receiptData][category]) != = ? "+(_Global.INT32(!Equals(hash["receiptData"]["category"],0))));
               // Both this branch and the statement after it return true, so once gems parses as a
               // long the category affects only the log output.
               if (hash["receiptData"]["category"]!=null  &&  (_Global.INT32(hash["receiptData"]["category"])==1 || _Global.INT32(hash["receiptData"]["category"])==2)   )
                {
                    return true;                    
                }
                _Global.Log("VerifyOKFunction in unity. confirm finish. serverGems="+serverGems);
                return true;
            }
        }
        else
        {
            //無法驗證,假設為解密錯誤
            return false;
        }
    }


    /// <summary>
    /// Expects the signature, then "@=&gt;@", then the purchase JSON. For example,
    /// "SIG@=&gt;@{...}" gives signature "SIG" and data "{...}". Nothing is sent on platforms other
    /// than Android, when the separator is missing, when it sits at index 0 (an empty signature),
    /// or when the data is empty.
    /// </summary>
    public static void VerifyPayment(string information)
    {
        if (Application.platform!=RuntimePlatform.Android)
        {
            return;
        }
        string seg="@=>@";
        _Global.Log("VerifyPayment information"+information.ToString());
        int index=information.IndexOf(seg);
        if (index==-1)
        {
            return;
        }
        string signature=string.Empty;
        string data=string.Empty;
        string trk=string.Empty;
        string payoutID=string.Empty;
        _Global.Log("VerifyPayment index="+index);
        if (index!=0)
        {
            signature=information.Substring(0,index);
            data=information.Substring(index+seg.Length);

            if (data!=null)
                _Global.Log("VerifyPayment in unity. data="+data);
            else
                _Global.Log("VerifyPayment in unity. data=null");
            _Global.Log("VerifyPayment in unity. signature="+signature);
            _Global.Log("VerifyPayment in unity. data="+data);
            if (data!=null && data!=string.Empty)
            {
                // infor is the developer payload, which holds the tracking id and the payout id
                // joined by the same separator.
                string infor=ParseData(data);
                _Global.Log("VerifyPayment in unity. infor="+infor);
                trk=GetTrk(infor);
                _Global.Log("VerifyPayment in unity. trk="+trk);
                payoutID=GetPayoutID(infor);
                _Global.Log("VerifyPayment in unity. payoutID="+payoutID);
                UnityNet.GooglePlayBuyProduct
                    (
                        data,
                        signature,
                        trk,
                        payoutID,
                        VerifyMultiOKFunction,
                        null
                    );
            }
        }
    }

    /// <summary>
    /// Parses the purchase JSON, records its orderId in currentOrderId, and returns the developer
    /// payload. When IsSupportV3 is true the payload comes from the top level, and a missing
    /// payload yields an empty string. Otherwise it comes from orders.a0.
    /// </summary>
    static  string ParseData(string data)
    {
        JSONParse json=new JSONParse();
        HashObject hash=json.Parse(data);

        string developerPayload=string.Empty;

        currentOrderId = _Global.GetString(hash["orderId"]);

        bool isRecevedV3=NativeCaller.IsSupportV3();
        _Global.Log("ParseData isRecevedV3="+isRecevedV3);
        if (isRecevedV3)
        {
            if (hash["developerPayload"]==null)
                _Global.Log("hash[developerPayload] =" +(hash["developerPayload"]==null)+string.Empty);
            developerPayload=hash["developerPayload"]==null ? string.Empty : (string)hash["developerPayload"].Value;

            if (developerPayload==null)
                developerPayload=(string)string.Empty;

            return (string)developerPayload;
        }else
        {
            if (hash!=null && hash["orders"]!=null 
                && hash["orders"]["a"+0]!=null 
                && hash["orders"]["a"+0]["developerPayload"]!=null)
            {
                developerPayload=(string)hash["orders"]["a"+0]["developerPayload"].Value;
            }

            if (hash!=null)
            {
                _Global.Log("hash[orders] =" +(hash["orders"]==null)+string.Empty);
                if (hash["orders"]!=null)
                {
                    _Global.Log("hash[orders][_Global.ap + 0] =" +(hash["orders"]["a"+0]==null)+string.Empty);
                    if (hash["orders"]["a"+0]!=null)
                        _Global.Log("hash[orders][_Global.ap + 0][developerPayload] =" +(hash["orders"]["a"+0]["developerPayload"]==null)+string.Empty);
                }
            }

            if (developerPayload!=null)
                _Global.Log("information =" +developerPayload+string.Empty);

            return (string)developerPayload;
        }
    }

    static string GetPayoutID(string data)
    {
        int index=data.IndexOf("@=>@");
        if (index!=-1)
        {
            return data.Substring(index+"@=>@".Length);
        }else
        {
            return string.Empty;
        }
    }

    static  string GetTrk(string data)
    {
        int index=data.IndexOf("@=>@");
        if (index!=-1)
        {
            return data.Substring(0,index);
        }else
        {
            return string.Empty;
        }
    }


    /// <summary>
    /// Finds the first payment item whose itunesProductId matches productId and takes its price and
    /// currency. On Android the price comes from the native lookup; elsewhere it comes from
    /// item.cents. If no item matches, both values stay empty. It then sends a hash whose values
    /// are all strings, with status given as "0" or "1", to paymentOkForGATAHash.
    /// </summary>
    private static void SendPaymentStatus(string productId,int status)
    {
        string cents=string.Empty;
        string currencyCode=string.Empty;

        Array items=Payment.instance().getPaymentItems();
        KBN.Payment.PaymentElement item=null;
        for (int i=0;i<items.length;i++)
        {
            item=items[i] as KBN.Payment.PaymentElement;
            if (item!=null && item.itunesProductId==productId)
            {
                if (Application.platform==RuntimePlatform.Android)
                {
                    cents=NativeCaller.GetCents(productId).ToString();
                }else
                {
                    cents=item.cents+string.Empty;
                }
                currencyCode=item.currencyCode;
                break;
            }
        }
        _Global.Log("SendPaymentStatus productId: "+productId);
        _Global.Log("SendPaymentStatus cents: "+cents);
        _Global.Log("SendPaymentStatus currencyCode: "+currencyCode);
        HashObject hash=new HashObject ();
        hash["transactionId"]=new HashObject ();
        hash["transactionId"].Value=currentOrderId;
        hash["currencyAmount"]=new HashObject ();
        hash["currencyAmount"].Value=cents;
        hash["currencyType"]=new HashObject ();
        hash["currencyType"].Value=currencyCode;
        hash["payChannel"]=new HashObject ();
        hash["payChannel"].Value="Google";
        hash["goodId"]=new HashObject ();
        hash["goodId"].Value=productId;
        hash["status"]=new HashObject ();
        hash["status"].Value=status+string.Empty;

        ((GameMain)GameMain.instance()).paymentOkForGATAHash(hash);

        // Extra diagnostic reports are sent only for EUR prices, and only when isWritePaymentLog
        // returns "1".
        if (currencyCode=="EUR" && ((GameMain)GameMain.instance()).isWritePaymentLog()=="1")
        {
            KBN.UnityNet.reportErrorToServer("SendPaymentStatus",null,null,hash.ToString(),false);

            double index=NativeCaller.GetCents(productId);

            KBN.UnityNet.reportErrorToServer("SendPaymentStatus  cents : ",null,null,index.ToString(),false);
            HashObject ssss=Payment.instance().googlePlayProducts;
            if (ssss!=null)
            {
                KBN.UnityNet.reportErrorToServer("SendPaymentStatus  googlePlayProducts : ",null,null,ssss.ToString(),false);
            }
        }
    }
}
