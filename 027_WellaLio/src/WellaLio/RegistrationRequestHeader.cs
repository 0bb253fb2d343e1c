/*
 * Holds the header of a registration request: date, optional SWID, sending count and two UUIDs.
 * The constructor enforces the rules linking these values before it stores anything. A first send
 * must reuse its own UUID as the origin, and every later send must carry a different origin UUID.
 */
using System;

namespace WellaLio;

public abstract class RegistrationRequestHeader
{
    private readonly DateTimeOffset _date;
    private readonly SWID? _swId;
    private readonly uint _sendingCount;
    private readonly Guid _uuid;
    private readonly Guid _originUuid;

    protected RegistrationRequestHeader(DateTimeOffset requestDate, uint sendingCount,
                                        SWID? swId, Guid originUuid, Guid uuid)
    {
        // The sending count starts at 1; a value of zero throws.
        if (sendingCount == 0)
        {
            throw new ArgumentOutOfRangeException(nameof(sendingCount));
        }

        if (uuid == Guid.Empty)
        {
            throw new ArgumentException("The UUID cannot be empty.", nameof(uuid));
        }

        // The check throws in two cases: sendingCount 1 with originUuid != uuid, or sendingCount 2
        // or more with originUuid == uuid. For example, (2, originUuid X, uuid X) throws, while
        // (2, originUuid X, uuid Y) passes.
        if (sendingCount == 1 && originUuid != uuid || sendingCount != 1 && originUuid == uuid)
        {
            throw new ArgumentException("Invalid combination of sendingCount, origin UUID and UUID.");
        }

        _date = requestDate;
        _sendingCount = sendingCount;
        _swId = swId;
        _uuid = uuid;
        _originUuid = originUuid;
    }

    public SWID? SWID
    {
        get { return _swId; }
    }

    public uint SendingCount
    {
        get { return _sendingCount; }
    }

    public Guid OriginUUID
    {
        get { return _originUuid; }
    }

    public Guid UUID
    {
        get { return _uuid; }
    }

    public DateTimeOffset RequestDate
    {
        get { return _date; }
    }

}
