<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<wx:Grid id="gContractorLicenseGrid" runat="server" Bind="LicenseGroups" DataKey="LicenseGroupKey" SelectMethod="OnContractorLicensesChange" DeleteMethod="OnContractorLicensesDelete">
  <wx:GridColumn id="gcDescription" runat="server" Text="Description" Bind="Description" />
  <wx:GridColumn id="gcProcessState" runat="server" Text="Milestone" Bind="AddOnProcessState.Code" />
  <wx:GridColumn id="gcCondition" runat="server" Text="Condition" Bind="AddOnConditionFormula.HandlerDisplayName" />
</wx:Grid>
<wx:NavigationBar id="nbContractorLicenses" runat="server">
  <wx:Button id="btnAdd" runat="server" Text="Add" PredefinedType="Add" Method="OnContractorLicensesAdd" />
</wx:NavigationBar>
