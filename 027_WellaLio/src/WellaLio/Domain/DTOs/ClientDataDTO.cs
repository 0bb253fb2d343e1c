/*
 * Converts ClientData to and from a serializable form whose keys are ReceiptNumberSelectorDTO and
 * whose values are plain uint. Through ISerializable, that dictionary is written and read as one
 * entry named after the property. ClientDataFileProvider builds this from a model before writing
 * and calls ToModel after reading.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using WellaLio.Core.Data;
using WellaLio.Core.Services;

namespace WellaLio.Domain.DTOs
{
    [Serializable]
    internal sealed class ClientDataDTO : ISerializable
    {
        public Dictionary<ReceiptNumberSelectorDTO, uint> CashRegistersLastReceiptNumber { get; set; }

        public ClientDataDTO() { }

        public ClientDataDTO(ClientData data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            // If the source dictionary is null, the property stays null and ToModel yields an
            // empty model.
            if (data.CashRegistersLastReceiptNumber != null)
            {
                var dict = new Dictionary<ReceiptNumberSelectorDTO, uint>();
                foreach (KeyValuePair<ReceiptNumberSelector, ReceiptNumber> kvp in data.CashRegistersLastReceiptNumber)
                {
                    var key = new ReceiptNumberSelectorDTO(kvp.Key);
                    // Each key is a new DTO instance that keeps default reference equality, so Add
                    // cannot meet a duplicate here.
                    dict.Add(key, (uint)kvp.Value);
                }
                CashRegistersLastReceiptNumber = dict;
            }
        }

        public ClientDataDTO(SerializationInfo info, StreamingContext context)
        {
            // Dictionary fills in its entries through its deserialization callback, so the
            // contents are only usable once the formatter call has returned; ToModel runs after
            // that.
            CashRegistersLastReceiptNumber = (Dictionary<ReceiptNumberSelectorDTO, uint>)info.GetValue(nameof(CashRegistersLastReceiptNumber), typeof(Dictionary<ReceiptNumberSelectorDTO, uint>));
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(nameof(CashRegistersLastReceiptNumber), CashRegistersLastReceiptNumber, typeof(Dictionary<ReceiptNumberSelectorDTO, uint>));
        }

        public ClientData ToModel()
        {
            var data = new ClientData();

            Dictionary<ReceiptNumberSelectorDTO, uint> dict = CashRegistersLastReceiptNumber;
            if (dict != null)
            {
                foreach (KeyValuePair<ReceiptNumberSelectorDTO, uint> kvp in dict)
                {
                    ReceiptNumberSelector key = kvp.Key.ToModel();
                    // Add throws if two stored entries convert to selectors that the model
                    // dictionary treats as equal.
                    data.CashRegistersLastReceiptNumber.Add(key, (ReceiptNumber)kvp.Value);
                }
            }

            return data;
        }
    }
}
