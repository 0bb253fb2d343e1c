extern alias portos;

using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Core.Models;
using Xunit;
using PortosCashRegisterDevice = portos::CyroRex.Portos.Core.Models.CashRegisterDevice;
using PortosUserProfileDto = portos::CyroRex.Portos.Core.DTOs.UserProfileDto;

namespace CyroRex.Portos.Core.Tests;

/// <summary>
/// Copies of the core models (006 and 051): deep clones and models read back from their transfer objects.
/// </summary>
public class ModelCopyTests
{
    [Fact]
    public void UserProfileDto_ToModel_KeepsTheVersion()
    {
        var profile = new UserProfileDto { UserName = "anna", _v = 7 }.ToModel();
        var portosProfile = new PortosUserProfileDto { Id = "anna", UserName = "anna", _v = 7 }.ToModel();

        Assert.Equal(7u, profile.GetVersion());
        Assert.Equal(7, portosProfile.GetVersion());
    }
}
