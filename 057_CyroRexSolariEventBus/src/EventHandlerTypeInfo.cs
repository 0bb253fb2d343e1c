/*
 * Pairs a closed handler interface and its event type with the implementing type.
 */
namespace CyroRex.Solari.EventBus;

internal record EventHandlerTypeInfo(
    Type EventType,
    Type EventHandlerType,
    Type ServiceType);
