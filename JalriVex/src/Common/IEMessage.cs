/*
 * Contract for types that raise status-bar messages through the HandlerMessage delegate.
 */
namespace JalriVex.Common {
	interface IEMessage {
		void eMessage(string message, int incrementProgressBar = 0, int initProgressBar = 0);
		event HandlerMessage eStatusBarMessage;
	}
}
