using UnityEngine;
using Xunit;

public class AdsTests
{
    [Fact]
    public void SdkMessagesSetAndClearAdAvailabilityPerPlace()
    {
        Game.Launch();
        Game.Do("sdk {\"function\":\"receivedAdMsg\",\"msgType\":0,\"adType\":2,\"adPlace\":1000,\"hasAd\":1}");
        Assert.True(SDKSupervisorDemo._ins.HasVideoADS(1000));
        Assert.False(SDKSupervisorDemo._ins.HasVideoADS(2000));
        Game.Do("sdk {\"function\":\"receivedAdMsg\",\"msgType\":0,\"adType\":1,\"adPlace\":1,\"hasAd\":1}");
        Assert.True(SDKSupervisorDemo._ins.HasScreenADS);
        Game.Do("sdk {\"function\":\"receivedAdMsg\",\"msgType\":0,\"adType\":2,\"adPlace\":1000,\"hasAd\":0}");
        Assert.False(SDKSupervisorDemo._ins.HasVideoADS(1000));
        Game.NoExceptions();
    }
}
