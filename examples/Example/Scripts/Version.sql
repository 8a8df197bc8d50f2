SELECT version FROM server_info
