/// <summary>
/// Plain data holder with public fields and no logic of its own.
/// </summary>
[System.Serializable]
public class NewFteFakeDataTransmit : object
{
    public int fteId;

    public System.Type conditionType;

    public object conditionDataObj;

    public bool isDone;

    public Boo.Lang.ICallable method;

    public object data;

    public NewFteFakeDataTransmit()
    {
    }
}
