// Stand-in for the Umeng analytics service: each call only writes one log line.
namespace Umeng
{
	public static class GA
	{
		public static void Pay(double cash, int source, double coin) => UnityEngine.Debug.Log("Umeng GA.Pay cash=" + cash + " source=" + source + " coin=" + coin);
		public static void Buy(string item, int amount, double price) => UnityEngine.Debug.Log("Umeng GA.Buy item=" + item + " amount=" + amount + " price=" + price);
		public static void Event(string eventId) => UnityEngine.Debug.Log("Umeng GA.Event " + eventId);
	}
}
