/*
 * Converts the context given when a ticket is closed, made up of fiscal settings and an optional
 * employee, between model and transfer shape. Fiscal data goes through TicketCloseContextFiscalDto
 * and the employee through UserInfoDto.
 */
using CyroRex.Portos.Core.Models;
using System;

namespace CyroRex.Portos.Core.DTOs
{
    public sealed class TicketCloseContextDto
    {
        public TicketCloseContextFiscalDto Fiscal { get; set; }
        public UserInfoDto Employee { get; set; }



        public TicketCloseContext ToModel()
        {
            // The employee is optional: a missing DTO gives a null UserInfo.
            UserInfo employee = Employee?.ToModel();

            // Fiscal has no null guard, so it must be present for ToModel to succeed.
            return new TicketCloseContext(
                Fiscal.ToModel(),
                employee);
        }

        public static TicketCloseContextDto Create(TicketCloseContext context)
        {
            if (context is null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            var fiscal = TicketCloseContextFiscalDto.Create(context.Fiscal);
            // CreateOrNull keeps the employee optional on the way out as well.
            var employee = UserInfoDto.CreateOrNull(context.Employee);

            return new TicketCloseContextDto()
            {
                Fiscal = fiscal,
                Employee = employee
            };
        }
    }
}
