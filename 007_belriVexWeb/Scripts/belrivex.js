// The shell every screen opens in: the menu from Menu/GetMenu, screens loaded into #contenido,
// grids filled from the rows[].cell JSON of the Listar... actions, and forms posted the way the
// controllers read them (JsonHeader: Header, Detail, Row, Form and EditAction).
//
// Markup the views use:
//   <a class="pantalla" href="...">               opens a screen in #contenido
//   <a data-abrir="#editor" href="..." [data-post]> loads a partial into a container (POST with data-post)
//   <a data-accion href="..." [data-confirmar="..."]> POSTs and shows the JsonResultMessage
//   <form data-filtros id="f"> + <table data-grid="url" data-filtros="#f" data-acciones="html with {0}..">
//     (the rows are rows[], aaData or data, or the list named by data-filas; a row is its cell array, or the
//      object itself, or what its property (or index) named by data-celda holds;
//      data-requiere="field" waits until that filter field has a value)
//   <form data-json action="..." data-edit="1|2">  fields -> Header; rows of <table data-detalle> -> Detail
//   <select data-cargar="url" data-destino="#otro"> refills #otro from JsonResultMessage.data (empties it when none is chosen)
//      (posting its value under its name, or under data-parametro="name" when the action's parameter is named otherwise)
(function () {
    var contenido = document.getElementById('contenido');

    function token() {
        var campo = document.querySelector('header input[name="__RequestVerificationToken"]');
        return campo ? campo.value : '';
    }

    function pedir(metodo, url, cuerpo) {
        var opciones = { method: metodo, credentials: 'same-origin', headers: { 'X-Requested-With': 'XMLHttpRequest' } };
        if (metodo === 'POST') {
            cuerpo = cuerpo || new FormData();
            cuerpo.append('__RequestVerificationToken', token());
            opciones.body = new URLSearchParams(cuerpo);
        }
        return fetch(url, opciones).then(function (r) {
            if (r.status === 401) { location.reload(); }
            return r;
        });
    }

    function poner(destino, html) {
        destino.innerHTML = html;
        destino.querySelectorAll('script').forEach(function (s) {
            var nuevo = document.createElement('script');
            nuevo.text = s.text;
            s.parentNode.replaceChild(nuevo, s);
        });
        destino.querySelectorAll('table[data-grid]').forEach(grilla);
    }

    function abrir(url, destino, metodo) {
        destino = destino || contenido;
        return pedir(metodo || 'GET', url).then(function (r) { return r.text(); }).then(function (html) { poner(destino, html); });
    }

    function formato(plantilla, celdas) {
        return plantilla.replace(/\{(\d+)\}/g, function (m, i) { return encodeURIComponent(celdas[+i] == null ? '' : celdas[+i]); });
    }

    function grilla(tabla) {
        var filtros = tabla.getAttribute('data-filtros') ? document.querySelector(tabla.getAttribute('data-filtros')) : null;
        var requerido = tabla.getAttribute('data-requiere');
        if (!tabla.getAttribute('data-grid')) { return Promise.resolve(); }
        var cuerpo = tabla.tBodies[0] || tabla.appendChild(document.createElement('tbody'));
        if (requerido && !(filtros && filtros.elements[requerido] && filtros.elements[requerido].value)) {
            cuerpo.innerHTML = '';
            return Promise.resolve();
        }
        return pedir('POST', tabla.getAttribute('data-grid'), filtros ? new FormData(filtros) : null)
            .then(function (r) { if (!r.ok) { throw new Error(r.status); } return r.json(); })
            .then(function (json) {
                cuerpo.innerHTML = '';
                var acciones = tabla.getAttribute('data-acciones');
                var campo = tabla.getAttribute('data-celda');
                var filas = tabla.getAttribute('data-filas');
                (filas ? json[filas] || [] : Array.isArray(json.rows) ? json.rows : (json.aaData || json.data || [])).forEach(function (fila) {
                    var celdas = fila.cell || (campo ? fila[campo] : fila);
                    celdas = Array.isArray(celdas) ? celdas : Object.keys(celdas).map(function (k) { return celdas[k]; });
                    var tr = cuerpo.insertRow();
                    celdas.forEach(function (valor) { tr.insertCell().textContent = valor == null ? '' : valor; });
                    if (acciones) { tr.insertCell().innerHTML = formato(acciones, celdas); }
                });
                if (json.success === false) { aviso(tabla, json); }
            })
            .catch(function () { aviso(tabla, { success: false, message: 'No se pudo listar.' }); });
    }

    function aviso(junto, res) {
        var p = junto.parentNode.querySelector('.aviso') || junto.parentNode.insertBefore(document.createElement('p'), junto);
        p.className = 'aviso ' + (res.success === false ? 'error' : 'ok');
        p.textContent = res.message || (res.success === false ? 'No se pudo completar.' : 'Listo.');
    }

    function recargar() {
        contenido.querySelectorAll('table[data-grid]').forEach(grilla);
    }

    function campos(contenedor, excluir) {
        var datos = {};
        contenedor.querySelectorAll('input[name], select[name], textarea[name]').forEach(function (c) {
            if (excluir && excluir(c)) { return; }
            if ((c.type === 'checkbox' || c.type === 'radio') && !c.checked) { if (c.type === 'checkbox') { datos[c.name] = '0'; } return; }
            datos[c.name] = c.type === 'checkbox' ? (c.value === 'on' ? '1' : c.value) : c.value;
        });
        return datos;
    }

    if (document.getElementById('menu')) {
        var menu = document.getElementById('menu');
        pedir('POST', menu.getAttribute('data-url')).then(function (r) { return r.json(); }).then(function arbol(nodos, ul) {
            ul = ul || menu.appendChild(document.createElement('ul'));
            nodos.forEach(function (n) {
                var li = ul.appendChild(document.createElement('li'));
                var a = li.appendChild(document.createElement('a'));
                a.textContent = n.Text;
                if (n.Url) { a.href = n.Url; a.className = 'pantalla'; }
                if (n.Nodes && n.Nodes.length) { arbol(n.Nodes, li.appendChild(document.createElement('ul'))); }
            });
        });
    }

    document.addEventListener('click', function (e) {
        var a = e.target.closest('a.pantalla, a[data-abrir], a[data-accion], button[data-recargar]');
        if (!a) { return; }
        e.preventDefault();
        if (a.matches('button[data-recargar]')) { recargar(); return; }
        if (a.classList.contains('pantalla')) { abrir(a.getAttribute('href')); return; }
        if (a.hasAttribute('data-abrir')) {
            abrir(a.getAttribute('href'), document.querySelector(a.getAttribute('data-abrir')), a.hasAttribute('data-post') ? 'POST' : 'GET');
            return;
        }
        if (a.getAttribute('data-confirmar') && !confirm(a.getAttribute('data-confirmar'))) { return; }
        pedir('POST', a.getAttribute('href')).then(function (r) { return r.json(); }).then(function (res) {
            aviso(a.closest('table') || a, res);
            recargar();
        });
    });

    document.addEventListener('submit', function (e) {
        var form = e.target;
        if (form.hasAttribute('data-filtros')) { e.preventDefault(); recargar(); return; }
        if (!form.hasAttribute('data-json')) { return; }
        e.preventDefault();
        var datos = new FormData();
        datos.append('EditAction', form.getAttribute('data-edit') || '1');
        datos.append('Header', JSON.stringify(campos(form, function (c) { return c.closest('[data-detalle]'); })));
        var detalle = form.querySelector('[data-detalle]');
        if (detalle) {
            var filas = [];
            detalle.querySelectorAll('tbody tr').forEach(function (tr) { filas.push(campos(tr)); });
            datos.append(detalle.getAttribute('data-detalle') || 'Detail', JSON.stringify(filas));
        }
        pedir('POST', form.action, datos).then(function (r) { return r.json(); }).then(function (res) {
            aviso(form.querySelector('button[type=submit]') || form.firstChild, res);
            if (res.success !== false) { recargar(); }
        });
    });

    document.addEventListener('change', function (e) {
        var s = e.target;
        if (!s.matches('select[data-cargar]')) { return; }
        if (!s.value) { document.querySelector(s.getAttribute('data-destino')).innerHTML = ''; return; }
        var datos = new FormData();
        datos.append(s.getAttribute('data-parametro') || s.name, s.value);
        pedir('POST', s.getAttribute('data-cargar'), datos).then(function (r) { return r.json(); }).then(function (res) {
            var destino = document.querySelector(s.getAttribute('data-destino'));
            destino.innerHTML = '';
            (res.data || []).forEach(function (o) { destino.add(new Option(o.Text, o.Value)); });
        });
    });

    window.belrivex = { abrir: abrir, pedir: pedir, recargar: recargar };
})();
