namespace NorleRia.Dressup.Clothing
{
    using System.Collections;

    /// <summary>
    /// The blueprint a clothing file holds: its pieces and tags, read as the clothing item they
    /// make.
    /// </summary>
    public class BlueprintData : ClothingData
    {
        public BlueprintData(Hashtable serializedObject, int serializationVersion)
        {
            Deserialize(serializedObject, serializationVersion);
        }
    }
}
