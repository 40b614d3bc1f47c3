// A stand-in for the AppFlood cross-promotion (ad) SDK, not the real one: it shows no ads and
// only prints each call.
using System;

public static class AppFlood {
	public enum CrossPromotionConfig { PANEL_LANDSCAPE }

	public static void init(CrossPromotionConfig config) {
		Console.WriteLine("AppFlood.init(" + config + ")");
	}

	public static void destroy() {
		Console.WriteLine("AppFlood.destroy()");
	}
}
