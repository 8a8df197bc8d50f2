SELECT o.object_id, s.name AS schema_name, o.name
FROM sys_objects o
JOIN sys_schemas s ON s.schema_id = o.schema_id
WHERE o.type = 'V'
ORDER BY o.object_id
