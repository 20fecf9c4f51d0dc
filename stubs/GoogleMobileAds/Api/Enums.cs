namespace GoogleMobileAds.Api
{
	/// <summary>
	/// Specifies a position on the screen.
	/// </summary>
	public enum AdPosition
	{
		/// <summary>
		/// Top position.
		/// </summary>
		Top,

		/// <summary>
		/// Bottom position.
		/// </summary>
		Bottom,

		/// <summary>
		/// Top-left position.
		/// </summary>
		TopLeft,

		/// <summary>
		/// Top-right position.
		/// </summary>
		TopRight,

		/// <summary>
		/// Bottom-left position.
		/// </summary>
		BottomLeft,

		/// <summary>
		/// Bottom-right position.
		/// </summary>
		BottomRight,

		/// <summary>
		/// Center position.
		/// </summary>
		Center,
	};

	/// <summary>
	/// Admob's gender options for targeting.
	/// </summary>
	public enum Gender
	{
		/// <summary>
		/// Unknown gender option.
		/// </summary>
		Unknown,

		/// <summary>
		/// Male gender option.
		/// </summary>
		Male,

		/// <summary>
		/// Female gender option.
		/// </summary>
		Female,
	};

	/// <summary>
	/// Represents the state of a mediation adapter.
	/// </summary>
	public enum AdapterState
	{
		/// <summary>
		/// The adapter has not initialized and isn't ready to load ads.
		/// </summary>
		NotReady,

		/// <summary>
		/// The adapter has completed initialization, and is ready to load ads.
		/// </summary>
		Ready,
	}

	/// <summary>
	/// Used to specify the format of a template ad when requesting one.
	/// </summary>
	public enum NativeAdType
	{
        /// <summary>
        /// Specifies native custom template ads.
        /// </summary>
        CustomTemplate
	}
}
