<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<wx:Grid id="gOpenCheckTypeStatus" runat="server" Bind="ProcessStateStatusCheck.ProcessStateCaseStatusChecks" DataKey="ProcessStateCaseStatusCheckKey" DeleteMethod="OnCheckTypeGridDelete">
  <wx:GridColumn id="gcKey" runat="server" Text="Key" Bind="ProcessStateCaseStatusCheckKey" Visible="false" />
  <wx:GridColumn id="gcStatus" runat="server" Text="Case Status" Bind="CaseInfoStatus" Method="OnCaseStatusCodePopup" />
</wx:Grid>
