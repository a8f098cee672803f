<%@ Page Language="C#" Inherits="Welririx.CDR.UseInspectionBatchEdit" %>
<html><body><form runat="server">
<wx:GroupBox id="GroupBox1" runat="server" Text="Batch">
  <wx:EditBox id="ebApplicationType" runat="server" Bind="BatchConfig.ApplicationType.ApplicationType" Required="true" Method="UseApplicationsPopup" />
  <wx:EditBox id="ebInspectionType" runat="server" Bind="BatchConfig.InspectionType.Code" Required="true" Method="OnInspectionTypePopup" />
  <wx:EditBox id="ebGenThru" runat="server" Bind="BatchConfig.GenerateThrough" Required="true" />
  <wx:EditBox id="ebServerName" runat="server" Bind="BatchConfig.ServerName" />
  <wx:EditBox id="ebEmail" runat="server" Bind="BatchConfig.Email" />
  <wx:EditBox id="ebLogPath" runat="server" Bind="BatchConfig.LogPath" />
</wx:GroupBox>
<wx:GroupBox id="gbRecurrence" runat="server" Text="Recurrence">
  <wx:UserControlContainer id="UserControlContainer1" runat="server" Applet="Welririx.Resources.TimeSchedulingApplet" Bind="BatchConfig.TimeSchedule.TimeScheduleKey" />
</wx:GroupBox>
<wx:GroupBox id="gbComments" runat="server" Text="Comments">
  <wx:HTMLComments id="htmlComments" runat="server" Bind="BatchConfig.Comments" />
</wx:GroupBox>
<wx:NavigationBar id="NavigationBar1" runat="server">
  <wx:Button id="btnSave" runat="server" Text="Save" PredefinedType="Save" Method="OnSaveInspectionSchedule" />
</wx:NavigationBar>
</form></body></html>
