namespace SelriNex.Unity.Helpers.GameData
{
    /// <summary>
    /// Read-only after construction, unlike DaltavikShopImageEntry with its public fields.
    /// </summary>
    public class ImageEntry
	{
		private string _Name;
		public string Name { get => _Name; }

		private string _ImageUrl;
		public string ImageUrl { get => _ImageUrl; }

		public ImageEntry(string name, string imageUrl)
		{
			_Name = name;
			_ImageUrl = imageUrl;
		}
	}
}
