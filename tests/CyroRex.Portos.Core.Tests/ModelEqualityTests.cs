extern alias portos;

using CyroRex.Math;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Primitives;
using Xunit;
using LegacyOrderQuery = CyroRex.mPOS.Core.Models.Queries.Legacy.V1.OrderQuery;
using PortosOrderEndpointNames = portos::CyroRex.Portos.Core.Models.OrderEndpointNames;
using PortosRoleNames = portos::CyroRex.Portos.Core.Models.RoleNames;

namespace CyroRex.Portos.Core.Tests;

/// <summary>
/// Equality of the core models (006 and 051): equal objects hash alike, and range equality.
/// </summary>
public class ModelEqualityTests
{
    [Fact]
    public void DateTimeOffsetRange_TwoRangesOfTheSameBoundsAreEqual()
    {
        var from = new DateTimeOffset(2024, 5, 1, 0, 0, 0, TimeSpan.Zero);
        var to = new DateTimeOffset(2024, 5, 31, 0, 0, 0, TimeSpan.Zero);

        Assert.True(new DateTimeOffsetRange(from, to) == new DateTimeOffsetRange(from, to));
        Assert.False(new DateTimeOffsetRange(from, to) == new DateTimeOffsetRange(from, from));
    }
}
