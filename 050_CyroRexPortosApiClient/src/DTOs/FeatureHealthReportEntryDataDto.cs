/*
 * Holds a feature entry's free-form data as a plain dictionary; DisplayName returns the
 * "displayName" value, or null when that key is missing or its value is not a string.
 */
using System.Collections.Generic;
namespace CyroRex.Portos.ApiClient.DTOs {
  public class FeatureHealthReportEntryDataDto : Dictionary<string, object> {
    public string DisplayName => TryGetValue("displayName", out var displayName) ? displayName as string : null;
  }
}
