/*
 * Server name and listen addresses: Name defaults to the machine name, and ListenOn has no setter,
 * so configuration fills the list created in the constructor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace CyroRex.Portos.API.Configuration
{
    public sealed class ServerSettings
    {
        public ServerSettings()
        {
            ListenOn = new List<string>();
        }

        public List<string> ListenOn { get; }

        public string Name { get; set; } = Environment.MachineName;
    }
}
