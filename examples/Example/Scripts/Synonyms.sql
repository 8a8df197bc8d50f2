SELECT name, base_object FROM sys_synonyms ORDER BY name
