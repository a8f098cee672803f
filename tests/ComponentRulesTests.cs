using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Xunit;

namespace Welririx.CDR.Use.Tests {

    /// <summary>The store rules the module's components rest on.</summary>
    public class ComponentRulesTests {
        private static ApplicationType Building() {
            Store.Clear();
            var bld = new ApplicationType { Name = "BLD" };
            bld.Add();
            new InspectionType { ApplicationType = bld, Code = "FRM", Description = "Framing" }.Add();
            new InspectionType { ApplicationType = bld, Code = "FIN", Description = "Final" }.Add();
            new InspectionType { ApplicationType = bld, Code = "OLD", Description = "Old" }.Add();
            return bld;
        }

        [Fact]
        public void AComponentPropertyIsStoredByKeyAndResolvedOnLoad() {
            ApplicationType bld = Building();
            Assert.Equal(bld.ApplicationTypeKey, Store.Get(typeof(InspectionType).FullName, 2)["ApplicationType"]);
            var type = new InspectionType { InspectionTypeKey = 2 };
            Assert.True(type.LoadByKey().IsSuccess);
            Assert.Equal("BLD", type.ApplicationType.ApplicationType);
        }

        [Fact]
        public void NestedGroupsJoinWithAndOr() {
            Building();
            new InspectionType { ApplicationType = new ApplicationType { ApplicationTypeKey = 9 }, Code = "FRM" }.Add();
            var codes = new DBOperativeCollection();
            codes.Add(new IDOperativeByCommonID("CDR.Use", "InspectionType.Code", ComparisonOperator.Equal, "FRM"));
            codes.Add(new IDOperativeByCommonID("CDR.Use", "InspectionType.Code", ComparisonOperator.Like, "FI%"));
            var wheres = new DBOperativeCollection();
            wheres.Add(new IDOperativeByCommonID("CDR.Use", "InspectionType.ApplicationType.ApplicationType", ComparisonOperator.Equals, "BLD"));
            wheres.Add(new IDOpNestCollection(codes, Concatinator.Or, Concatinator.And));
            var found = new InspectionTypeCollection();
            found.Load(wheres);
            Assert.Equal(new[] { "FRM", "FIN" }, found.Cast<IInspectionType>().Select(t => t.Code).ToArray());
        }

        [Fact]
        public void CloneCopiesTheRuledChildrenAndRepairsTheirReferences() {
            ApplicationType bld = Building();
            var rule = new CloningRule("this");
            var types = new CloningRule("InspectionTypes") { Filter = c => ((IInspectionType)c).Code != "OLD" };
            types.m_oReferenceRepairItems.Add("ApplicationType");
            rule.AddChildCloningRule(types);
            bld.Name = "BLD2";
            var copy = (IApplicationType)bld.Clone(rule);
            Assert.NotEqual(bld.ApplicationTypeKey, copy.ApplicationTypeKey);
            Assert.Equal("BLD2", copy.ApplicationType);
            var copied = new InspectionTypeCollection { ApplicationType = copy.ApplicationTypeKey };
            copied.Load();
            Assert.Equal(new[] { "FRM", "FIN" }, copied.Cast<IInspectionType>().Select(t => t.Code).ToArray());
            Assert.Equal(3, bld.InspectionTypes.Count);
        }
    }
}
