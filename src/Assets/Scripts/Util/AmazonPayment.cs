/*
 * Connects the game's payment flow to the Amazon in-app purchase plugin. SetProductPackages stores
 * product ids and a tracking value from the game server's package JSON. ItunesCheckPackages asks
 * the store about those ids, and BuyAppProduct starts a purchase. VerifyPayment takes an Amazon
 * user id and receipt, writes a record to disk through AmazonPaymentRecorder, then posts it to the
 * server, and the server's reply deletes that record. recoverPayment resends whatever is still on
 * disk or still listed by the server as outstanding.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using KBN;

[System.Serializable]
public class AmazonPayment : KBN.AmazonPayment
{
    /// <summary>
    /// Tracking value from the last accepted package list and sent with every verification post; it
    /// stays null until SetProductPackages reaches it.
    /// </summary>
    string externalTrkid;
    /// <summary>
    /// Store SKUs taken from the server packages, in the server's order, and passed to the store
    /// item-data request; a later rejected package JSON leaves them unchanged.
    /// </summary>
    string[] gameServerProductIds;

    public static new AmazonPayment getInstance()
    {
        // instance lives in the base class; the as cast returns null if it was first created as a
        // different subtype.
        if (instance == null)
            instance = new AmazonPayment();

        return instance as AmazonPayment;
    }

    override public void SetProductPackages(string JSONPackages)
    {
        if (JSONPackages == null)
            return;

        HashObject hashResult = new JSONParse().Parse(JSONPackages);

        // Anything other than a boolean true under "ok" rejects the whole payload.
        if (!object.Equals(hashResult["ok"].Value, true))
            return;

        HashObject packageData = hashResult["packageData"];

        if (packageData == null)
            return;
        // Stored before the packages check, so a payload with tracking data but no packages still
        // updates it.
        externalTrkid = packageData ["externalTrkid"].Value.ToString();
        HashObject packages = packageData["packages"];

        if (packages == null)
            return;

        // Each value in packages is expected to be a HashObject with an itunes_productid string,
        // which is used here as the Amazon SKU.
        Array arr = _Global.GetObjectValues(packages) as Array;
        List<string> productIds = new List<string>();
        foreach (HashObject o in arr)
        {
            productIds.Add((string)o["itunes_productid"].Value);
        }

        gameServerProductIds = productIds.ToArray();
    }

    override public void ItunesCheckPackages()
    {
		// Subscribes the listener first, so the item-data response has a handler; a repeat call is
		// ignored. The result arrives in AmazonIAPEventListener.itemDataRequestFinishedEvent or
		// itemDataRequestFailedEvent.
		AmazonIAPEventListener.getInstance ().startListen ();
        AmazonIAP.initiateItemDataRequest (gameServerProductIds);
    }

    override public void BuyAppProduct(string pid)
    {
        _Global.Log("Buy product:" + pid);
        AmazonIAP.initiatePurchaseRequest(pid);

        // In the editor, a receipt with fixed type, token and sku is also built and sent to
        // GameMain.AmazonVerifyPayment with user id "1", so verification runs without a store
        // response.
        if (Application.isEditor)
        {
            Hashtable hash = new Hashtable();
            hash.Add("type", "consumable");
            hash.Add("token", "345");
            hash.Add("sku", "123");
            AmazonReceipt receipt = new AmazonReceipt(hash);
            GameMain.instance().AmazonVerifyPayment("1",receipt);
        }
    }

    override public void VerifyPayment(string userId, AmazonReceipt receipt)
    {
        AmazonPayment self = this;
        // The receipt sku is matched to a local payment item; an unknown sku returns here with
        // nothing recorded or sent.
        Payment.PaymentElement payment = Payment.instance().GetPaymentItem(receipt.sku);

        if (payment == null)
        {
            return;
        }

        AmazonPaymentRecorderItem recorder = new AmazonPaymentRecorderItem();
        recorder.payoutId = payment.payoutId.ToString();
        recorder.cents = payment.cents.ToString();
        recorder.currency = payment.currencyCode;
        recorder.amazonUserId = userId.ToString();
        recorder.token = receipt.token.ToString();
        recorder.sku = receipt.sku;
        // The id is an MD5 of token, user id and sku, so the same receipt always maps to the same
        // id, and addRecord keeps only the first file written for it.
        recorder.transactionId = UnityNet.getMD5Hash(recorder.token + recorder.amazonUserId + recorder.sku);

        // Written to disk before the request, so a failed request still leaves the record for
        // recoverPayment to resend.
        AmazonPaymentRecorder.getInstance().addRecord(recorder);

        self.VerifyToServer(recorder);
    }

    /// <summary>
    /// Posts one record as a verifyamazon form, and the reply goes to VerifyOKFunction or
    /// VerifyErrorFunction. Records rebuilt from the server order list carry only transactionId, so
    /// their other fields go out as empty strings.
    /// </summary>
    private void VerifyToServer(AmazonPaymentRecorderItem recorder)
    {
        WWWForm postData = new WWWForm();

        postData.AddField("transactionid", recorder.transactionId);
        postData.AddField("sku", recorder.sku);
        postData.AddField("type", "verifyamazon");
        postData.AddField("payoutid", recorder.payoutId);
        postData.AddField("cents", recorder.cents);
        postData.AddField("currency", recorder.currency);
        postData.AddField("amazonuserid", recorder.amazonUserId);
        postData.AddField("purchasetoken", recorder.token);
        postData.AddField("externalTrkid",externalTrkid);

        UnityNet.AmazonVerifyProduct(postData, this.VerifyOKFunction, VerifyErrorFunction);
    }

    private void VerifyOKFunction(HashObject hash)
    {
        string pid = null;
        // The local record is deleted as soon as a reply arrives, before success is checked, so a
        // result of 0 or any other unknown code also drops it from disk.
        AmazonPaymentRecorder.getInstance().delRecord(hash["receiptData"]["transactionId"].Value as string);


        // Result 1 credits the product and its rewards, 2 only ends the payment flow with an empty
        // product id, and anything else shows the "012" error dialog.
        int success = _Global.INT32(hash["receiptData"]["success"]);
        //back value 1 for purchase
        //back value 2 consume item
        switch (success)
        {
            case 1:
                pid = hash["receiptData"]["productid"].Value.ToString();
                GameMain.instance().paymentOk(pid);
                GameMain.instance().paymentRewardByVerify(hash);
                break;
            case 2:
                GameMain.instance().paymentOk(string.Empty);
                break;
            default:
                GameMain.instance().paymentErrorWithDlg("012");
                break;
        }
    }

    /// <summary>
    /// A failed request keeps the disk record, so the next recoverPayment resends it.
    /// </summary>
    private void VerifyErrorFunction(string msg, string errorCode)
    {
        GameMain.instance().paymentErrorWithDlg("012");
    }

    public override void recoverPayment()
    {
        // Fetches the server's outstanding Amazon orders and, independently, restarts the store
        // item-data request.
        UnityNet.reqAmazonOrderList(null, amazonOrderListOk, amazonOrderListError);
        ItunesCheckPackages();
    }

    void amazonOrderListOk(HashObject result)
    {
        AmazonPayment self = this;
        HashObject data = result["data"];
        // The values are cast to object[] and wrapped in a UnityScript Array so entries can be
        // removed while matching; a result that is not an object[] makes the cast throw.
        UnityScript.Lang.Array outstanding = (System.Array)(object[])_Global.GetObjectValues(data);
        HashObject item = null;

        AmazonPaymentRecorderItem[] records = AmazonPaymentRecorder.getInstance().getRecords();
        if(records != null)
        {
            for(int i = 0; i < records.Length; i++)
            {
                // Scans backwards so RemoveAt does not shift entries still to be visited; the
                // break removes only the first order whose transactionId matches.
                for(int j = outstanding.length - 1; j >= 0; j--)
                {
                    item = outstanding[j] as HashObject;
                    if (item == null)
                    {
                        continue;
                    }

                    if(records[i].transactionId == item["transactionId"].Value.ToString())
                    {
                        outstanding.RemoveAt (j);
                        break;
                    }
                }

                // Each local record is resent whether or not the server listed it.
                self.VerifyToServer(records[i] as AmazonPaymentRecorderItem);
            }
        }

        // Orders left here exist only on the server, and each is resent with a record holding just
        // its transactionId. Example: with local records A and B and a server list of A and C, A
        // is removed from the list, A and B are sent from disk, then C is sent by id alone.
        for(int i = 0; i < outstanding.length; i++)
        {
            item = outstanding[i] as HashObject;
            if (item == null)
            {
                continue;
            }

            AmazonPaymentRecorderItem recorder = new AmazonPaymentRecorderItem();
            recorder.transactionId = item["transactionId"].Value.ToString();
            self.VerifyToServer(recorder);
        }

        // Called after all requests are issued, not after their replies.
        GameMain.instance().seedUpdate(true);
    }

    /// <summary>
    /// Without the server list, every local record is resent as it stands.
    /// </summary>
    void amazonOrderListError(string errorMsg, string errorCode)
    {
        AmazonPayment self = this;
        AmazonPaymentRecorderItem[] records = AmazonPaymentRecorder.getInstance().getRecords();
        if(records != null)
        {
            for(int i = 0; i < records.Length; i++)
            {
                self.VerifyToServer(records[i] as AmazonPaymentRecorderItem);
            }
        }
    }
}
