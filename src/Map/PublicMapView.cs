namespace Map
{
    /// <summary>
    /// The map view GameDataManager keeps across scenes; each time it opens it shows the current map.
    /// </summary>
    public class PublicMapView : MapView
    {
        private void OnEnable()
        {
            Map map = SingletonPass<GameDataManager>.instance.mapDataSave;
            if (map != null)
                ShowMap(map);
        }
    }
}
