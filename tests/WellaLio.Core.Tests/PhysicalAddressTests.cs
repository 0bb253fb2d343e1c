using WellaLio.Core.Data;

namespace WellaLio.Core.Tests;

public class PhysicalAddressTests
{
    [Fact]
    public void AddressWithoutBuildingNumberIsStoredAndRestored()
    {
        // As the storage keeps a cash register's location: through its DTO and back.
        var location = new Location(new WellaLio.PhysicalAddress("Hlavná", "Bratislava"));
        var restored = (WellaLio.PhysicalAddress)((Location)Internals.Call(Internals.New("WellaLio.Storage.DTOs.LocationDTO", location), "ToLocation")!).Value;

        Assert.Equal(("Hlavná", "Bratislava", ""), (restored.StreetName, restored.Municipality, restored.BuildingNumber));
    }
}
