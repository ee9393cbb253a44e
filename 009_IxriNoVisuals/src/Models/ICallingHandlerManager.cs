/*
 * Starts a call to the given phone number on behalf of the sender.
 */
namespace IxriNo.Visuals.Models
{
    public interface ICallingHandlerManager
    {
        void CallPhoneNumber(object sender, string phoneNumber);
    }
}
