using PriviZo.DataProvider.BaseData;
using UnityEngine;
using Xunit;

namespace PriviZo.Tests.DataProvider
{
    // Builds its Root before base.Create, as 034's ItemHeadFoot and 022's ItemExtendFile do.
    public class TestElement : BaseInstance
    {
        public override void Create(GameObject parent)
        {
            if (Root == null)
            {
                Root = new GameObject("TestElement");
                Root.transform.localPosition = Data.LocalPosition;
            }
            base.Create(parent);
        }
    }

    public class BaseInstanceTests
    {
        [Fact]
        public void CreatePutsTheRootUnderTheParentKeepingItsLocalPlaceAndDestroyRemovesIt()
        {
            EngineLoop.Reset();
            var parent = new GameObject("page");
            parent.transform.position = new Vector3(10f, 0f, 0f);
            var element = new TestElement { Data = new BaseData { LocalPosition = new Vector3(1f, 2f, 3f) } };

            element.Create(parent);
            Assert.Same(parent.transform, element.Root.transform.parent);
            Assert.Equal(new Vector3(1f, 2f, 3f), element.Root.transform.localPosition);

            element.Destroy();
            EngineLoop.Frame();
            Assert.True(element.Root == null);
            Assert.Equal(0, parent.transform.childCount);
        }

        [Fact]
        public void CreateWithoutParentLeavesTheRootAtTheTopAsForPPTFileAndPage()
        {
            EngineLoop.Reset();
            var element = new TestElement { Data = new BaseData() };
            element.Create(null);
            Assert.Null(element.Root.transform.parent);
        }
    }
}
