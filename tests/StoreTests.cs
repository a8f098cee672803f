using Welririx.Core;
using Welririx.Core.Business;
using Xunit;

namespace Welririx.CDR.Use.Tests {

    public class StoreTests {

        [Fact]
        public void AddThenUpdateKeepsOneRow_AndAMissingRowIsNoDataFound() {
            Store.Clear();
            var setup = new TemplateSetup { CDRProductFamily = CDRProductFamily.Billing, CashBudgetNo = "1" };
            Assert.True(setup.Add().IsSuccess);
            Assert.Equal(2, setup.TemplateSetupKey);
            setup.CashBudgetNo = "2";
            Assert.True(setup.Update().IsSuccess);
            Assert.Single(Store.Table(typeof(TemplateSetup).FullName));

            var loaded = new TemplateSetup { CDRProductFamily = CDRProductFamily.Billing };
            Assert.True(loaded.LoadByKey().IsSuccess);
            Assert.Equal("2", loaded.CashBudgetNo);

            Assert.True(new TemplateSetup { CDRProductFamily = CDRProductFamily.Use }.LoadByKey() == Result.NoDataFound);
            Assert.True(new TemplateSetup { TemplateSetupKey = 9 }.Update().IsNoDataFound);
        }
    }
}
