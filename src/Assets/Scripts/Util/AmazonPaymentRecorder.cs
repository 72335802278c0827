/*
 * Keeps unconfirmed Amazon purchase records on disk under the app's persistent data path, one
 * BinaryFormatter file per transaction, named by its transactionId. AmazonPayment adds a record
 * before posting it for verification, deletes it when a reply comes back, and reads all of them
 * back to resend during recovery. Reads go through a binder that accepts only
 * AmazonPaymentRecorderItem.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using KBN;

[System.Serializable]
public class AmazonPaymentRecorderItem
{
    public string transactionId;
    public string payoutId;
    public string amazonUserId;
    public string token;
    public string cents;
    public string currency;
    public string sku;

    /// <summary>
    /// Fields start as empty strings, so a record built from a transactionId alone still serializes
    /// and posts every field.
    /// </summary>
    public AmazonPaymentRecorderItem()
    {
        transactionId = string.Empty;
        payoutId = string.Empty;
        amazonUserId = string.Empty;
        token = string.Empty;
        cents = string.Empty;
        currency = string.Empty;
        sku = string.Empty;
    }
}

sealed class AmazonPaymentRecorderBinder : SerializationBinder
{
    /// <summary>
    /// Only the record type's full name binds; any other type throws, which readRecord catches and
    /// reports before returning null for that file.
    /// </summary>
    public override Type BindToType(string assemblyName, string typeName)
    {
        if (typeName == typeof(AmazonPaymentRecorderItem).FullName)
            return typeof(AmazonPaymentRecorderItem);
        throw new SerializationException("Unexpected type in payment record: " + typeName);
    }
}

[System.Serializable]
public class AmazonPaymentRecorder
{
    [System.NonSerialized]
    private static AmazonPaymentRecorder recorder;
    /// <summary>
    /// The directory path ends in a slash, so file names are formed by plain concatenation.
    /// </summary>
    private string path;

    /// <summary>
    /// Created lazily on the first call, which also creates the record directory if it is missing.
    /// </summary>
    public static AmazonPaymentRecorder getInstance()
    {
        if(recorder == null)
        {
            recorder = new AmazonPaymentRecorder();
            recorder.path = Application.persistentDataPath + "/Amazon/payment/";
            if(!Directory.Exists(recorder.path))
                Directory.CreateDirectory(recorder.path);
            _Global.Log("recorder.path:" + recorder.path);
        }

        return recorder;
    }

    public void addRecord(AmazonPaymentRecorderItem item)
    {
        string fileName = path + item.transactionId;
        // An existing file for the same id is kept and the new item is not written.
        if(File.Exists(fileName))
            return;
        
        FileStream fs = new FileStream(fileName, FileMode.Create);

        try
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Serialize(fs, item);
        }
        catch (Exception ex)
        {
            // Serialization errors are reported to the server, not rethrown, and the stream is
            // closed either way.
            KBN.UnityNet.reportErrorToServer("CLIENT_ERROR", null, null, ex.ToString());
        }
        finally
        {
            fs.Close();
        }
    }

    /// <summary>
    /// Returns null, not an empty array, when the directory holds no files; a file that fails to
    /// deserialize leaves a null slot.
    /// </summary>
    public AmazonPaymentRecorderItem[] getRecords()
    {
        AmazonPaymentRecorderItem[] records = null;

        DirectoryInfo di = new DirectoryInfo(path);
        FileInfo[] itemFiles = di.GetFiles();
        if(itemFiles.Length > 0)
        {
            records = new AmazonPaymentRecorderItem[itemFiles.Length];
            for(int i = 0; i < itemFiles.Length; i++)
                records[i] = readRecord(itemFiles[i].Name);
        }

        return records;
    }

    /// <summary>
    /// The parameter is a file name, which equals the transactionId used by addRecord.
    /// </summary>
    private AmazonPaymentRecorderItem readRecord(string transactionId)
    {
        AmazonPaymentRecorderItem record = null;

        string fileName = path + transactionId;

        FileStream fs = new FileStream(fileName, FileMode.Open);
        try
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new AmazonPaymentRecorderBinder();
            record = (AmazonPaymentRecorderItem)bf.Deserialize(fs);
        }
        catch (Exception ex)
        {
            KBN.UnityNet.reportErrorToServer("CLIENT_ERROR", null, null, ex.ToString());
        }
        finally
        {
            fs.Close();
        }

        return record;
    }

    /// <summary>
    /// A missing file is ignored, so deleting the same id twice does nothing.
    /// </summary>
    public void delRecord(string transactionId)
    {
        string fileName = path + transactionId;
        if(File.Exists(fileName))
            File.Delete(fileName);
    }
}
