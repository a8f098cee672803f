<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<wx:Grid id="gUseStatusChecks" runat="server" Bind="ApplicationProcessState.ProcessStateStatusChecks" DataKey="ProcessStateStatusCheckKey" SelectMethod="OnUseStatusCheckChange" DeleteMethod="OnUseStatusCheckDelete">
  <wx:GridColumn id="gcKey" runat="server" Text="Key" Bind="ProcessStateStatusCheck.ProcessStateStatusCheckKey" Visible="false" />
  <wx:GridColumn id="gcCheckType" runat="server" Text="Check Type" Bind="ProcessStateStatusCheck.CheckType" />
  <wx:GridColumn id="gcCheckFormula" runat="server" Text="Formula" Bind="ProcessStateStatusCheck.CheckFormula.HandlerDisplayName" />
</wx:Grid>
<wx:NavigationBar id="nbStatusChecks" runat="server">
  <wx:Button id="btnAdd" runat="server" Text="Add" PredefinedType="Add" Method="OnUseStatusCheckAdd" />
</wx:NavigationBar>
