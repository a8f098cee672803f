<%@ Control Language="C#" Inherits="Welririx.CDR.Use.UseApplicationDetailsAddOn" %>
<wx:Grid id="gridApplicationDetails" runat="server" Bind="ApplicationDetailTypes" DataKey="ApplicationDetailTypeKey" AddMethod="OnCreateApplicationDetailType" SelectMethod="OnEditApplicationDetailType" DeleteMethod="OnDeleteApplicationDetailType">
  <wx:GridColumn id="gridColumn1" runat="server" Text="Key" Bind="ApplicationDetailType.ApplicationDetailTypeKey" Visible="false" />
  <wx:GridColumn id="gridColumn2" runat="server" Text="Description" Bind="ApplicationDetailType.Description" />
  <wx:GridColumn id="gridColumn3" runat="server" Text="Page" Bind="ApplicationDetailType.ClassName" />
  <wx:GridColumn id="gridColumn4" runat="server" Text="Order" Bind="ApplicationDetailType.DisplayOrder" />
  <wx:GridColumn id="gridColumn5" runat="server" Text="Milestone" Bind="ApplicationDetailType.AddOnProcessState.Code" />
  <wx:GridColumn id="gcCondition" runat="server" Text="Condition" Bind="ApplicationDetailType.AddOnConditionFormula.HandlerDisplayName" />
  <wx:GridColumn id="gcConditionKey" runat="server" Text="Condition key" Bind="ApplicationDetailType.AddOnConditionFormula.HandlerKey" Visible="false" />
  <wx:GridColumn id="gridColumn6" runat="server" Text="Start" Bind="ApplicationDetailType.IsShownInStartApplication" />
  <wx:GridColumn id="gridColumn7" runat="server" Text="Effective" Bind="ApplicationDetailType.EffectiveDate" />
  <wx:GridColumn id="gridColumn8" runat="server" Text="Expires" Bind="ApplicationDetailType.ExpireDate" />
</wx:Grid>
