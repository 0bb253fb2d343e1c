/*
 * Derives an API key client id by hashing, with SHA-1, a UTF-8 message that joins the context's
 * name, user name and device name with the current millisecond count and a new GUID, then returns
 * the digest through ToHexString.
 */
using System;
using System.Security.Cryptography;
using CyroRex.Common.Extensions;
using CyroRex.mPOS.API.Infrastructure.Services;
using CyroRex.Portos.API.Core.Models;

namespace CyroRex.Portos.API.Services
{
    public sealed class ApiKeyClientIdGenerator : IApiKeyClientIdGenerator
    {
        public string GenerateId(ApiKeyCreateUpdateContext context)
        {
            using (var sha1 = new SHA1Managed())
            {
                // The GUID makes the ids differ even when identical inputs arrive within the same
                // millisecond.
                var randomGuid = Guid.NewGuid().ToString("N");
                var timestamp = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;

                // message: NAME:USERNAME:DEVICENAME:TS(NOW):RANDOMGUID 
                var message = "{0}:{1}:{2}:{3}:{4}".FormatWith(context.Name, context.UserName, context.DeviceName, timestamp, randomGuid);
                var encoding = System.Text.Encoding.UTF8;
                var bufferMessage = encoding.GetBytes(message);

                var buffer = sha1.ComputeHash(bufferMessage);

                return buffer.ToHexString(true);
            }
        }
    }
}
