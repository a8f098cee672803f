<%@ Page Language="C#" Inherits="Welririx.CDR.UsePeriodicInspectionBatchConfig" %>
<html><body><form runat="server">
<wx:NavigationBar id="nbInspectionBatchConfig" runat="server">
  <wx:Button id="btnCreate" runat="server" Text="Create" PredefinedType="Create" Method="OnCreateInspectionBatch" />
</wx:NavigationBar>
<wx:Grid id="gInspectionBatch" runat="server" Bind="BatchConfigurations" DataKey="BatchConfigurationKey" SelectMethod="OnEditInspectionBatch">
  <wx:GridColumn id="gridColumn1" runat="server" Text="Application Type" Bind="ApplicationType.ApplicationType" />
  <wx:GridColumn id="gridColumn2" runat="server" Text="Inspection Type" Bind="InspectionType.Code" />
  <wx:GridColumn id="gridColumn3" runat="server" Text="Generate Through" Bind="GenerateThrough" />
  <wx:GridColumn id="gridColumn4" runat="server" Text="Server" Bind="ServerName" />
  <wx:GridColumn id="gridColumn5" runat="server" Text="E-mail" Bind="Email" />
  <wx:GridColumn id="gridColumn6" runat="server" Text="Log Path" Bind="LogPath" />
</wx:Grid>
</form></body></html>
