<%@ Control Language="C#" Inherits="Welririx.CDR.Use.UseInspectionDetailTypess" %>
<wx:Grid id="gridInspectionDetails" runat="server" Bind="InspectionDetailTypes" DataKey="InspectionDetailTypeKey" AddMethod="OnCreateInspectionDetailType" SelectMethod="OnEditInspectionDetailType" DeleteMethod="OnDeleteInspectionDetailType">
  <wx:GridColumn id="gridColumn1" runat="server" Text="Key" Bind="InspectionDetailType.InspectionDetailTypeKey" Visible="false" />
  <wx:GridColumn id="gridColumn2" runat="server" Text="Inspection Type" Bind="InspectionDetailType.InspectionType.Code" />
  <wx:GridColumn id="gridColumn3" runat="server" Text="Description" Bind="InspectionDetailType.Description" />
  <wx:GridColumn id="gridColumn4" runat="server" Text="Page" Bind="InspectionDetailType.ClassName" />
  <wx:GridColumn id="gridColumn5" runat="server" Text="Milestone" Bind="InspectionDetailType.InspectionType.AddOnProcessState.Code" Visible="false" />
  <wx:GridColumn id="gcCondition" runat="server" Text="Condition" Bind="InspectionDetailType.AddOnConditionFormula.HandlerDisplayName" />
  <wx:GridColumn id="gcConditionKey" runat="server" Text="Condition key" Bind="InspectionDetailType.AddOnConditionFormula.HandlerKey" Visible="false" />
  <wx:GridColumn id="gridColumn6" runat="server" Text="Effective" Bind="InspectionDetailType.EffectiveDate" />
  <wx:GridColumn id="gridColumn7" runat="server" Text="Expires" Bind="InspectionDetailType.ExpireDate" />
</wx:Grid>
