/*
 * Base for device replies, holding a buffer of at least 8 bytes; a first byte of 69 marks an error
 * whose code is byte 1, and subclasses read fields from the same buffer and may widen HasError.
 */
using System;
using static Messages.Strings;
using CyroRex.GardaVio;

namespace Protocol;

internal class DeviceMessage
{
    private readonly MessageBuffer2 _msg;

    internal DeviceMessage(MessageBuffer2 Message)
    {
        if (Message == null)
            throw new ArgumentNullException(paramName: bF());
        if (Message.Length < 8)
            throw new InvalidOperationException(message: $"{bf()}{Message.Length}")
            {
                Data =
                {
                    {bF(), BitConverter.ToString((byte[])Message)}
                }
            };
        this._msg = Message;
    }
        
    protected MessageBuffer2 Message => _msg;
        
    public virtual bool HasError 
        => Message[0] == 69;
    
    public virtual ChduErrorCode GetErrorCode()
    {
        if (!HasError) throw new InvalidOperationException(message: bG());
        
        return (ChduErrorCode) Message[1];
    }

    /// <summary>
    /// Uses the virtual HasError and GetErrorCode, so subclass overrides decide when it throws.
    /// </summary>
    public void ThrowIfError()
    {
        if (HasError)
        {
            throw new GardaVioCommandFailedException(GetErrorCode());
        }
    }
}
