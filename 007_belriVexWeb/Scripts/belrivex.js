// The shell every screen opens in: the menu from Menu/GetMenu, screens loaded into #contenido,
// and the screens' forms posted the way the controllers read them (JsonHeader).
(function () {
    var contenido = document.getElementById('contenido');

    function token() {
        var campo = document.querySelector('header input[name="__RequestVerificationToken"]');
        return campo ? campo.value : '';
    }

    function pedir(metodo, url, cuerpo) {
        var opciones = { method: metodo, credentials: 'same-origin', headers: { 'X-Requested-With': 'XMLHttpRequest' } };
        if (cuerpo) {
            cuerpo.append('__RequestVerificationToken', token());
            opciones.body = cuerpo;
        }
        return fetch(url, opciones).then(function (r) {
            if (r.status === 401) { location.reload(); }
            return r;
        });
    }

    function abrir(url) {
        return pedir('GET', url).then(function (r) { return r.text(); }).then(function (html) {
            contenido.innerHTML = html;
            contenido.querySelectorAll('script').forEach(function (s) {
                var nuevo = document.createElement('script');
                nuevo.text = s.text;
                s.parentNode.replaceChild(nuevo, s);
            });
        });
    }

    function arbol(nodos) {
        var ul = document.createElement('ul');
        nodos.forEach(function (n) {
            var li = document.createElement('li');
            var a = document.createElement('a');
            a.textContent = n.Text;
            if (n.Url) { a.href = n.Url; a.className = 'pantalla'; }
            li.appendChild(a);
            if (n.Nodes && n.Nodes.length) { li.appendChild(arbol(n.Nodes)); }
            ul.appendChild(li);
        });
        return ul;
    }

    var menu = document.getElementById('menu');
    if (menu) {
        pedir('POST', menu.getAttribute('data-url'), new FormData()).then(function (r) { return r.json(); })
            .then(function (nodos) { menu.appendChild(arbol(nodos)); });
    }

    document.addEventListener('click', function (e) {
        var a = e.target.closest('a.pantalla');
        if (a) {
            e.preventDefault();
            abrir(a.getAttribute('href'));
        }
    });

    // A form marked data-json posts its fields as the JSON string "Header" with EditAction,
    // and shows the JsonResultMessage it gets back.
    document.addEventListener('submit', function (e) {
        var form = e.target;
        if (!form.hasAttribute('data-json')) { return; }
        e.preventDefault();
        var header = {};
        new FormData(form).forEach(function (valor, clave) { if (clave !== 'EditAction') { header[clave] = valor; } });
        var datos = new FormData();
        datos.append('Header', JSON.stringify(header));
        datos.append('EditAction', form.getAttribute('data-edit') || '1');
        pedir('POST', form.action, datos).then(function (r) { return r.json(); }).then(function (res) {
            var aviso = form.querySelector('.aviso') || form.appendChild(document.createElement('p'));
            aviso.className = 'aviso ' + (res.success ? 'ok' : 'error');
            aviso.textContent = res.message || (res.success ? 'Guardado.' : 'Error.');
        });
    });

    window.belrivex = { abrir: abrir, pedir: pedir };
})();
