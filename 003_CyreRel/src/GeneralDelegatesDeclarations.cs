/*
 * Callback signature for status changes, taking the sender and an argument object.
 */
namespace CyreRel
{
    #region StatusChanged event handler

    public delegate void StatusChangedEventHandler(
        object sender,
        StatusChangedEventHandlerArgs args);

    #endregion
}
