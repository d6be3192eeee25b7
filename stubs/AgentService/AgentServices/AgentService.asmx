<%@ WebService Language="C#" Class="AgentServices.AgentService, AgentService" %>
