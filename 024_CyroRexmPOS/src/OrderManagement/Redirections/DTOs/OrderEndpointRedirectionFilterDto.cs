/*
 * Binds the device and zone name lists that limit which orders a redirection applies to. ToModel
 * validates the lists, cleans them and replaces a missing list with an empty one, which means no
 * constraint.
 */
using FluentValidation;
using CyroRex.Common.Extensions;
using CyroRex.mPOS.OrderManagement.Redirections.DTOs.Validators;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.mPOS.OrderManagement.Redirections.DTOs
{
    internal sealed class OrderEndpointRedirectionFilterDto
    {
        public List<string> DeviceNames { get; set; }

        public List<string> ZoneNames { get; set; }

        public OrderEndpointRedirectionFilter ToModel()
        {
            new OrderEndpointRedirectionFilterDtoValidator().ValidateAndThrow(this);

            // The validator already rejects null and empty device names, so whitespace-only names
            // are the entries left to drop here.
            var deviceNames = DeviceNames?.OfType<string>().Where(i => !string.IsNullOrWhiteSpace(i)).ToList() ?? new List<string>();
            // Zone names are kept one for one, each passed through AsNullIfEmpty, and the
            // validator does not check them.
            var zoneNames = ZoneNames?.Select(i => i.AsNullIfEmpty()).ToList() ?? new List<string>();

            return new OrderEndpointRedirectionFilter(deviceNames, zoneNames);
        }
    }
}
