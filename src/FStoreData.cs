/// <summary>
/// Bytes of a cached pack image, as FastDataManager.GetStoreData hands them back.
/// </summary>
[System.Serializable]
public class FStoreData {

	public byte[] bData;

	public FStoreData(byte[] pData) {
		bData = pData;
	}
}
